/*
 * Defines small model types: a protobuf-serialized named set of hand ids that can build an SQL
 * query selecting those hands, and a value-equal trio of hit, case and opportunity flags. It also
 * has two ways of getting a characteristic string from an object, and a player whose hash follows
 * room and nickname.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO.Compression;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;
using Common;
using JetBrains.Annotations;
using ZenreVex.Poker;

namespace ZenreVex.DataModel
{
	[ProtoContract]
	public class HandsSet
	{
		[ProtoMember(1)]
		public int Id;
		[ProtoMember(2)]
		public string Name;
		[ProtoMember(3)]
		public int FilterId;
		
		[ProtoMember(4)]
		public List<int> HandsIds;
		
		[ProtoMember(5)]
		public string ProgressDescription;

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Lists the ids comma-separated inside the IN clause with no trailing comma, so ids 5 and
        /// 7 give "... in (5,7)". HandsIds must be set.
        /// </summary>
        public string GetHandsQuery()
        {
            StringBuilder handsQuery = new StringBuilder("SELECT hh_id, room_id, hh FROM handhistory WHERE hh_id in (");
            for(int i = 0; i < HandsIds.Count; i++)
            {
                handsQuery.Append(HandsIds[i] + (i == HandsIds.Count - 1 ? "" : ","));
            }
            handsQuery.Append(")");

            return handsQuery.ToString();
        }
    }

    /// <summary>
    /// Class with Hit, Case and Opp flags
    /// </summary>
	public class HitCaseOpp : IEquatable<HitCaseOpp>
	{
		public bool Hit;
		public bool Case;
		public bool Opp;

	    public bool Equals(HitCaseOpp other)
	    {
	        if (other == null) return false;
	        if (ReferenceEquals(this, other)) return true;
	        return Hit == other.Hit && Case == other.Case && Opp == other.Opp;
	    }

	    public override bool Equals(object obj)
	    {
	        if (ReferenceEquals(null, obj)) return false;
	        if (ReferenceEquals(this, obj)) return true;
	        // Because of the exact-type check, an instance of a derived class never equals a base
	        // instance, even when the flags match.
	        if (obj.GetType() != GetType()) return false;
	        return Equals((HitCaseOpp)obj);
	    }

	    public override int GetHashCode()
	    {
            // Unchecked lets the 397 multiplications wrap instead of throwing. True hashes to 1
            // and false to 0, so Hit and Opp true with Case false gives (397*397)^1 = 157608.
            unchecked
            {
                var hashCode = Hit.GetHashCode();
                hashCode = (hashCode * 397) ^ Case.GetHashCode();
                hashCode = (hashCode * 397) ^ Opp.GetHashCode();
                return hashCode;
            }
        }
    }

	public partial class GetCharStrByName : IGetCharacterticString
	{
		/// <summary>
		/// The value of the object's Name property; null when it has none.
		/// </summary>
		public string GetCharString(object obj)
		{
			return obj.GetType().GetProperty("Name")?.GetValue(obj)?.ToString();
		}
	}

	public class GetCharStrByToString : IGetCharacterticString
	{
		/// <summary>
		/// Relies on the object's own ToString, so the result depends entirely on that type's
		/// override.
		/// </summary>
		public string GetCharString(object obj)
		{
			return obj.ToString();
        }
	}

    public class Player
    {
        public Rooms Room;
        public string Nickname;
        public NicknameRoom NicknameRoom => Nickname.ToNicknameRoom(Room);
        public BaseStats BaseStats;

        /// <summary>
        /// Hashes a NicknameRoom built from Room and Nickname, so players with the same pair hash
        /// alike whatever their BaseStats.
        /// </summary>
        public override int GetHashCode()
        {
            NicknameRoom nr = new NicknameRoom();
            nr.Room = Room;
            nr.Nickname = Nickname;
            return nr.GetHashCode();
        }
    }

}
