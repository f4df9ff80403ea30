/*
 * Holds the state a table HUD needs for one hand: the hand, its window and name, game type,
 * profile and popups, per-player dynamic data and filter hits. It can log the dynamic data of
 * players who have not folded, and it decides which nicknames are shown in table-stats mode.
 */
using Gurock.SmartInspect;
using ZenreVex.DataModel;
using ZenreVex.Hud.Entities;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using ZenreVex.Replayer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;

namespace ZenreVex.Hud
{
    public class HudData
    {
        public Hand Hand;
        public TableHudManager TableHudManager;
        public bool IsInitialHandState;

        public PlayerInHand PlayerOnPrefferedSeat;
        public IntPtr TableHwnd;
        public string TableName;
        public GameTypeOption GameTypeOption;
        public HudProfile HudProfile;
        public List<PlayerDynamicDisplayData> PlayerDynamicDisplayDatas;
        public HandSources HandSource;
        public ReplayerViewModel ReplayerViewModel;
        public PopupProxy HudPopupProxy;
        public PopupProfile MainPopupProfile;
        public Dictionary<string, List<int>> PlayersHitedFilters;

        public GameType GameType => GameTypeOption.GameType;

        public bool IsEditorsPreview;
        public DynamicMessagesSequence DynamicMessage;

        public ShowdownHudInfo ShowdownHudInfo;

        public List<string> PlayersInTableStatsMode;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LogPlayerDynamicDisplayDatas(Session ses)
        {
            var context = new InspectorViewerContext();
            // A null list still produces a log entry, just with an empty context.
            if (PlayerDynamicDisplayDatas != null)
            {
                PlayerDynamicDisplayDatas
                    .NotNull()
                    .Where(x => !x.IsFolded)
                    .ForEach(x => x.Log(context));
            }
            ses.LogCustomContext("PlayerDynamicDisplayDatas", LogEntryType.Text, context);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsInTableStatsMode(string nickname)
        {
            // The explicit list applies only on non-zoom tables. Otherwise an anonymous table puts
            // every player in the mode, and failing that only the player on the preferred seat is
            // in it. Hand must be non-null.
            if (PlayersInTableStatsMode?.Contains(nickname) == true && !Hand.IsZoom)
                return true;

            if (Hand.IsAnonimousTable)
                return true;

            // With no preferred-seat player the comparison is against null, so this returns true
            // only for a null nickname.
            return nickname == PlayerOnPrefferedSeat?.Nickname;
        }
    }
}
