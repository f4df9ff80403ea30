/*
 * Builds the HudData that the HUD draws for a hand, either when the hand starts or after an
 * action. Both paths resolve a HUD profile, falling back to the one for the hand's game type, and
 * return null with a logged warning if none is found. Replayer sources must come with a
 * ReplayerViewModel. The action path adds per-player display data and the ids of the popup display
 * filters each player hits. Both shared providers are resolved once in the static constructor.
 */
using Common;
using ZenreVex.Model;
using ZenreVex.Poker;
using ZenreVex.Replayer;
using ZenreVex.ParseAndProcess;
using ZenreVex.Database;
using ZenreVex.Hud.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Runtime.CompilerServices;
using Gurock.SmartInspect;
using ZenreVex.DataModel;

namespace ZenreVex.Hud
{
    public class HudDataHelper
    {
        static HudDataHelper()
        {
            HudProfileProxyProvider = Workflow.Get<HudProfileProxyProvider>();

            ProfileForGametypeProvider = Workflow.Get<IProfileForGametypeProvider>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static HudData GetHudDataOnHandStart(Hand hand, HandSources handSource, PlayerInHand playerOnPrefferedSeat, SessionAdvanced logSes, List<string> playersInTableStatsMode, HudProfile hudProfile = null, ReplayerViewModel replayerHandViewModel = null)
        {
            hudProfile = hudProfile ?? ProfileForGametypeProvider.GetHudProfile(hand.GameType);

            // A missing profile is not an error for the caller: it gets null and must skip drawing
            // the HUD.
            if (hudProfile == null)
            {
                logSes.LogErrorUnqiue("HudProfile for GameTypeOption = {0} is null in the ReplayerHudController.OnHandStateChanged", null, Level.Warning);

                return null;
            }

            if (handSource == HandSources.Replayer && replayerHandViewModel == null)
            {
                throw new InvalidOperationException("ReplayerViewModel should be specified for replayer HUD");
            }

            // Start-of-hand data has no per-player dynamic display data yet and is marked as the
            // initial hand state.
            return new HudData()
            {
                Hand = hand,
                PlayersInTableStatsMode = playersInTableStatsMode,
                GameTypeOption = hand.GameTypeOption,
                IsInitialHandState = true,
                HandSource = handSource,
                HudProfile = hudProfile,
                ReplayerViewModel = replayerHandViewModel,
                TableHwnd = hand.TableHwnd,
                TableName = hand.TableName,
                PlayerDynamicDisplayDatas = null,
                PlayerOnPrefferedSeat = playerOnPrefferedSeat ?? hand.HeroPlayer ?? hand.HeroPlayerSitOuted,
                HudPopupProxy = HudProfileProxyProvider.GetProxy(hudProfile.Id),
                MainPopupProfile = ProfileForGametypeProvider.GetPopupProfile(hand.GameType),
                DynamicMessage = hand.DynamicMessage,
                ShowdownHudInfo = ShowdownHudInfo.FromHand(hand)
            };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static HudData GetHudDataOnActionInHand(Hand hand, HandSources handSource, PlayerInHand playerOnPrefferedSeat, SessionAdvanced logSes, List<string> playersInTableStatsMode, HudProfile hudProfile = null, ReplayerViewModel replayerHandViewModel = null)
        {
            // Action updates need a real table window, so a zero handle throws before any profile
            // lookup.
            if (hand.TableHwnd == IntPtr.Zero)
            {
                throw new InvalidOperationException("hand.TableHwnd can't be zero");
            }

            if (handSource == HandSources.Replayer && replayerHandViewModel == null)
            {
                throw new InvalidOperationException("ReplayerViewModel should be specified for replayer HUD");
            }

            // Unlike the start path, both checks above run before the profile lookup, so a bad
            // call throws even when no profile exists.
            hudProfile = hudProfile ?? ProfileForGametypeProvider.GetHudProfile(hand.GameType);
            if (hudProfile == null)
            {
                logSes.LogErrorUnqiue("HudProfile for GameTypeOption = {0} is null in the ReplayerHudController.OnHandStateChanged", null, Level.Warning);

                return null;
            }

            PopupProxy hudPopupProxy = HudProfileProxyProvider.GetProxy(hudProfile.Id);

            HandAnalyzer handAnalyzer = new HandAnalyzer(hand, new ActionHitsRanges());

            // Keys are nicknames and values are the filter ids that nickname hit; for example, if
            // filters 7 and 9 both return "A", the entry "A" holds [7, 9].
            Dictionary<string, List<int>> playersHitedFilters = new Dictionary<string, List<int>>();
            // Without a popup proxy no filters are checked and the dictionary stays empty.
            if (hudPopupProxy != null)
            {
                foreach (FilterCheckProxy filterCheckProxy in hudPopupProxy.DisplayFiltersProxies)
                {
                    // CheckCases may return null, and that case is skipped.
                    var emptyList = handAnalyzer.CheckCases(filterCheckProxy);
                    if (emptyList != null)
                        foreach (var x in emptyList)
                        {
                            playersHitedFilters.AddOrAddToList(x, filterCheckProxy.BaseFilter.Id);
                        }
                }
            }

            // IsInitialHandState and ShowdownHudInfo are left unset here, unlike in the
            // start-of-hand data.
            return new HudData()
            {
                Hand = hand,
                PlayersInTableStatsMode = playersInTableStatsMode,
                HandSource = handSource,
                HudProfile = hudProfile,
                GameTypeOption = hand.GameTypeOption,
                TableHwnd = hand.TableHwnd,
                TableName = hand.TableName,
                ReplayerViewModel = replayerHandViewModel,
                PlayerDynamicDisplayDatas = hand.Players.Select(x => PlayerDynamicDisplayDataHelper.GetData(hand, x, playersHitedFilters.GetValue(x.Nickname))).ToList(),
                PlayerOnPrefferedSeat = playerOnPrefferedSeat ?? hand.HeroPlayer ?? hand.HeroPlayerSitOuted,
                HudPopupProxy = hudPopupProxy,
                MainPopupProfile = ProfileForGametypeProvider.GetPopupProfile(hand.GameType),
                PlayersHitedFilters = playersHitedFilters,
                DynamicMessage = hand.DynamicMessage,
            };
        }

        private static readonly HudProfileProxyProvider HudProfileProxyProvider;

        /// <summary>
        /// This provider is public and not readonly, so it can be reassigned after the static
        /// constructor has set it.
        /// </summary>
        public static IProfileForGametypeProvider ProfileForGametypeProvider;
    }
}
