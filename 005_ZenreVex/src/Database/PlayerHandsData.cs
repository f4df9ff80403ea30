/*
 * Holds one player's or one alias's winnings summary and derives from it the key, display title
 * and hand count used by the player list rows. Several per-room records can be merged into one
 * through Add.
 */
using Common.Helpers;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.Poker;
using System.Collections.Generic;

namespace ZenreVex.Database
{
    public class PlayerHandsData
    {
        private NicknameRoom _player;

        public NicknameRoom Player
        {
            get { return _player; }

            set { _player = value; }
        }

        public int AliasId;
        /// <summary>
        /// Adds cash and tournament hands, so 120 cash hands plus 30 tournament hands gives 150;
        /// with no summary it is 0.
        /// </summary>
        public int HandsCount
        {
            get
            {
                if (WinningsSummary == null)
                {
                    return 0;
                }
                return WinningsSummary.CashWinData.HandsCount + WinningsSummary.TournamentsWinData.HandsCount;
            }
        }

        private PlayerWinningsSummary _winningsSummary;

        public PlayerWinningsSummary WinningsSummary
        {
            get { return _winningsSummary; }
            set { _winningsSummary = value; }
        }

        /// <summary>
        /// A new key is built on each read; it is an alias key when AliasId is non-zero, otherwise
        /// it points at the single player.
        /// </summary>
        public PlayerAliasKey PlayerAliasKey
        {
            get
            {
                PlayerAliasKey key = new PlayerAliasKey();
                key.AliasId = AliasId;
                key.SinglePlayer = Player;
                return key;
            }
        }

        public bool IsAlias
        {
            get
            {
                return AliasId != 0;
            }
        }

        /// <summary>
        /// Looks up the alias entity on every read rather than keeping it.
        /// </summary>
        public List<NicknameRoom> GetAliasPlayers
        {
            get
            {
                return AliasId.GetEntityOrThrow<PlayerAlias>().Players;
            }
        }

        /// <summary>
        /// A single player shows its nickname; an alias shows the alias entity's name.
        /// </summary>
        public string PlayerTitle
        {
            get
            {
                if (!IsAlias)
                {
                    return Player.Nickname;
                }
                var alias = AliasId.GetEntityOrThrow<PlayerAlias>();
                return alias.Name;
            }
        }

        /// <summary>
        /// Merges in place and returns this, so calls can be chained when totalling several
        /// records.
        /// </summary>
        public PlayerHandsData Add(PlayerHandsData data)
        {
            if (WinningsSummary == null)
            {
                // Takes the incoming summary through Clone() rather than sharing its reference;
                // stays null if the incoming summary is null too.
                WinningsSummary = data.WinningsSummary?.Clone();
                return this;
            }

            if (data.WinningsSummary == null)
            {
                return this;
            }

            // Cash and tournament parts are summed separately, each through its own Add.
            WinningsSummary.CashWinData.Add(data.WinningsSummary.CashWinData);
            WinningsSummary.TournamentsWinData.Add(data.WinningsSummary.TournamentsWinData);

            return this;
        }
    }
}
