/*
 * Builds a navigation source for a hand and opens the plot window on it. OpenFromHandViewProps
 * first sets the highlighted player on the options. For a marked-hands context it uses a fully
 * loaded list of hands. Otherwise it uses database ids resolved lazily through a new HandsCache.
 * In both cases the opened hand is put at index 0 when the list lacks it. OpenHandPlotWindow then
 * wraps the hand, the navigator, the stats repository and the options in a view model and shows
 * the window sized and placed to fit the monitor.
 */
using System.Collections.Generic;
using System.Windows;
using Common;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.DataView.Controls;
using ZenreVex.ParseAndProcess;
using static ZenreVex.ConfigHandPlot;
using static Common.WindowPositionHelper;

namespace ZenreVex.DataView
{
    public class HandPlotService
    {
        #region Constructors

        #endregion

        #region StaticMethods

        public static void OpenFromHandViewProps(HandViewProps props)
        {
            if (props == null)
            {
                throw new System.ArgumentNullException(nameof(props));
            }

            I.ToHandPlotOptions().HighlightedPlayer = props.ProvidePlayerInFocus();

            IHandPlotNavigationProvider navigationProvider;
            if (props.Context.IsMarkedHandsList)
            {
                // Projects each HandViewProps of the marked list to its Hand, so every hand is
                // loaded before navigation starts.
                List<Hand> handsFromContext = (props.Context.ReplayerHandListProvider as IList<HandViewProps>).ToList(x => x.Hand);

                int handIndex = handsFromContext.IndexOf(props.Hand);
                // A hand missing from the list is put in front so navigation starts from it. For
                // example, with [A, B], opening C gives [C, A, B] at index 0.
                if (handIndex == -1)
                {
                    handIndex = 0;
                    handsFromContext.Insert(0, props.Hand);
                }

                navigationProvider = new HandPlotNavigationProvider(handsFromContext, handIndex);
            }
            else
            {
                // The null-conditional chain yields null when the context or its list provider is
                // absent. The check below turns that into an empty list, so the opened hand
                // becomes the only entry.
                var handsFromReplayer = props.Context?.ReplayerHandListProvider?.GetReplayerHandList(props.Hand).ToList(x => x.HandId);

                if (handsFromReplayer == null)
                {
                    handsFromReplayer = new List<int>();
                }

                // The match here is by database id, not by Hand equality as in the marked branch.
                int handIndex = handsFromReplayer.IndexOf(props.Hand.IdInDatabase);
                if (handIndex == -1)
                {
                    handIndex = 0;
                    handsFromReplayer.Insert(0, props.Hand.IdInDatabase);
                }

                // Each opening gets its own HandsCache, so loaded hands are not shared between
                // windows.
                navigationProvider = new HandPlotNavigationProviderLazy(handsFromReplayer, handIndex,new HandsCache());
            }

            OpenHandPlotWindow(props.Hand, navigationProvider);
        }



        public static void OpenHandPlotWindow(Hand hand, IHandPlotNavigationProvider navigationProvider)
        {
            var dataContext = new HandPlotWindowViewModel(hand, navigationProvider, null, Workflow.Get<PlayersBaseStatsRepository>(), I.ToHandPlotOptions());

            new HandPlotWindow
            {
                DataContext = dataContext
            }.SetOpenToFitWorkingArea().AdjustPositionToFitMonitor().Show();
        }

        #endregion
    }
}
