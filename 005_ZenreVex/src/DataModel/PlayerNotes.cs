using System;
using System.Collections.Generic;
using System.Linq;
using ZenreVex.Model;
using ZenreVex.Poker;
using ProtoBuf;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// The notes on one player, or on a player alias (AliasId not 0).
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class PlayerNotes
    {
        [ProtoMember(1)]
        public NicknameRoom Player;

        [ProtoMember(2)]
        public int AliasId;

        [ProtoMember(3)]
        public List<Note> Notes = new List<Note>();

        public bool IsAliasNotes => AliasId != 0;

        public bool IsEmpty()
        {
            return Notes == null || Notes.Count == 0;
        }

        /// <summary>
        /// Filters with notes written on their stat.
        /// </summary>
        public HashSet<int> GetFilterIdsWithNotes()
        {
            return new HashSet<int>(Notes.Where(x => x.FilterId != 0).Select(x => x.FilterId));
        }

        /// <summary>
        /// Adds the notes not held yet (by id).
        /// </summary>
        public void AddNotes(List<Note> notes)
        {
            foreach (var note in notes.Where(x => Notes.All(y => y.Id != x.Id)))
                Notes.Add(note);
        }
    }
}
