/*
 * Wraps one PlayerHandsData together with its base stats and a notes flag as a bindable list row,
 * and tests that row against cash or tournament filters. The constructor and Update set all three
 * values together and then copy the alias key and title from the hands data. HandsData, BaseStats,
 * HasNotes and ColorMarker raise change notifications; the key and title do not. ColorMarker is
 * not set by the constructor or Update and must be assigned from outside.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.Poker;
using System.Windows.Controls;

namespace ZenreVex.Database
{
    public class PlayerInListViewModel : ObservableObject
    {
        private PlayerAliasKey _playerAliasKey;
        private string _playerTitle;
        private PlayerHandsData _handsData;
        private BaseStats _baseStats;
        private bool _hasNotes;
        private ColorMarkerViewModel _colorMarker;

        public PlayerInListViewModel(PlayerHandsData handsData, BaseStats baseStats, bool hasNotes)
        {
            Update(handsData, baseStats, hasNotes);
        }

        /// <summary>
        /// handsData must not be null, since its key and title are read right after it is stored.
        /// </summary>
        public void Update(PlayerHandsData handsData, BaseStats baseStats, bool hasNotes)
        {
            HandsData = handsData;
            BaseStats = baseStats;
            HasNotes = hasNotes;

            PlayerAliasKey = handsData.PlayerAliasKey;
            PlayerTitle = handsData.PlayerTitle;
        }

        public PlayerAliasKey PlayerAliasKey
        {
            get { return _playerAliasKey; }
            set { _playerAliasKey = value; }
        }

        public string PlayerTitle
        {
            get { return _playerTitle; }
            set { _playerTitle = value; }
        }

        /// <summary>
        /// For an alias, the room comes from the alias entity, and is null when that entity is not
        /// found; for a single player it is the player's own room.
        /// </summary>
        public Rooms? Room => PlayerAliasKey.IsAlias ? PlayerAliasKey.AliasId.GetEntity<PlayerAlias>()?.GetRoom() : PlayerAliasKey.SinglePlayer.Room;

        public PlayerHandsData HandsData
        {
            get => _handsData;
            set
            {
                _handsData = value;
                RaisePropertyChanged();
            }
        }

        public BaseStats BaseStats
        {
            get => _baseStats;
            set
            {
                _baseStats = value;
                RaisePropertyChanged();
            }
        }

        public bool HasNotes
        {
            get => _hasNotes;
            set
            {
                _hasNotes = value;
                RaisePropertyChanged();
            }
        }

        public ColorMarkerViewModel ColorMarker
        {
            get { return _colorMarker; }
            set
            {
                _colorMarker = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// A null filter lets every row through. A missing summary or missing stats count as 0, so
        /// a row with no data passes only when every range accepts 0. For example, a HandsRange
        /// that excludes 0 drops any row without a summary.
        /// </summary>
        public bool HitsFilter(PlayersCashFilter filter)
        {
            if (filter == null) return true;

            // Only the cash part of the summary is tested here; tournament figures are ignored.
            if (filter.HandsRange.Contains(HandsData.WinningsSummary?.CashWinData.HandsCount ?? 0)
                && filter.VpipRange.Contains(BaseStats?.Vpip ?? 0)
                && filter.PfrRange.Contains(BaseStats?.Pfr ?? 0)
                && filter.WonRange.Contains(HandsData.WinningsSummary?.CashWinData.NetWon ?? 0)
                && filter.WonEvRange.Contains(HandsData.WinningsSummary?.CashWinData.AllinEv ?? 0)
                && filter.WinRateRange.Contains(HandsData.WinningsSummary?.CashWinData.WinRate ?? 0)
                && filter.EvWinRateRange.Contains(HandsData.WinningsSummary?.CashWinData.EvWinRate ?? 0)
                && filter.WonFromHeroRange.Contains(HandsData.WinningsSummary?.CashWinData.NetWonFromHero ?? 0)
            )
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Works like the cash overload but reads the tournament part, with ROI and
        /// completed-tournament count in place of the win-rate and won-from-hero ranges.
        /// </summary>
        public bool HitsFilter(PlayersTournametnsFilter filter)
        {
            if (filter == null) return true;

            if (filter.HandsRange.Contains(HandsData.WinningsSummary?.TournamentsWinData.HandsCount ?? 0)
                && filter.VpipRange.Contains(BaseStats?.Vpip ?? 0)
                && filter.PfrRange.Contains(BaseStats?.Pfr ?? 0)
                && filter.WonRange.Contains(HandsData.WinningsSummary?.TournamentsWinData.NetWon ?? 0)
                && filter.RoiRange.Contains(HandsData.WinningsSummary?.TournamentsWinData.Roi ?? 0)
                && filter.TournamentsCountRange.Contains(HandsData.WinningsSummary?.TournamentsWinData.CompletedTournamentsCount ?? 0)
            )
            {
                return true;
            }

            return false;
        }
    }
}
