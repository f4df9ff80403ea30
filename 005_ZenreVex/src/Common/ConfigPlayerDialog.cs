/*
 * Keeps lists of recently selected players and alias ids, newest first. The lists are persisted as
 * protobuf members 1 and 2 and reached through the lazily loaded singleton I.
 */
using Common;
using ZenreVex.Model;
using ZenreVex.Poker;
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.Common
{
    [Serializable]
    [ProtoContract]
    public class ConfigPlayerDialog : SingleFileObject<ConfigPlayerDialog>
    {
        private static ConfigPlayerDialog _i;

        [ProtoMember(1)]
        public List<NicknameRoom> LastSelectedPlayers = new List<NicknameRoom>();

        [ProtoMember(2)]
        public List<int> LastSelectedAliasIds = new List<int>();

        public const int MaxAliasesToKeep = 5;
        public const int MaxPlayersToKeep = 10;

        public static ConfigPlayerDialog I
        {
            // The first access creates an instance and loads its stored state. Later accesses
            // reuse that same instance.
            get { return _i ?? (_i = new ConfigPlayerDialog().Load()); }
        }

        public IEnumerable<PlayerAlias> LastSelectedAliases
        {
            // Stored ids are resolved to alias entities through GetEntity, and the results are
            // then filtered with NotNull.
            get { return LastSelectedAliasIds.Select(id => id.GetEntity<PlayerAlias>()).NotNull(); }
        }

        /// <summary>
        /// Moves the id to the front and caps the list at MaxAliasesToKeep. For example,
        /// [3,7,1,9,4] becomes [1,3,7,9,4] when 1 is selected, and then [8,1,3,7,9] when 8 is
        /// selected.
        /// </summary>
        public void OnAliasSelected(int aliasId)
        {
            LastSelectedAliasIds.RemoveIfExists(aliasId);

            LastSelectedAliasIds.Insert(0, aliasId);

            if (LastSelectedAliasIds.Count > MaxAliasesToKeep)
            {
                LastSelectedAliasIds.RemoveLast();
            }
        }

        public bool OnPlayerSelected(NicknameRoom player)
        {
            // Returns false and leaves the list unchanged when the player is already first. The
            // static Equals also copes with an empty list, where FirstOrDefault returns null.
            if (Equals(LastSelectedPlayers.FirstOrDefault(), player))
            {
                return false;
            }

            LastSelectedPlayers.RemoveIfExists(player);

            LastSelectedPlayers.Insert(0, player);

            if (LastSelectedPlayers.Count > MaxPlayersToKeep)
            {
                LastSelectedPlayers.RemoveLast();
            }

            return true;
        }
    }
}
