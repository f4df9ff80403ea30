/*
 * A WPF virtualizing stack panel that builds one HandView control per hand and also acts as the
 * replayer hand-list provider for those hands. The hands given to the constructor are queued on
 * the first Loaded event, each through the dispatcher at Background priority. Callers can add or
 * insert more hands later. Each insert fills in a missing focused player from the filter, points
 * the hand's context back to this panel, and fades the new view in.
 */
using Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using ZenreVex.DataView.Controls;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView.HandList
{
    public class HandListViewManual : VirtualizingStackPanel, IReplayerHandListProvider
    {
        public List<int> ShownHandsIds;

        private readonly IEnumerable<HandViewProps> _hands;

        public const int OpacityAnimationDurationMs = 150;

        public HandListViewManual(IEnumerable<HandViewProps> handViewDatas)
        {
            ShownHandsIds = new List<int>();
            _hands = handViewDatas;
            Loaded += HandGroupedListView_Loaded;
        }

        private void HandGroupedListView_Loaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribing here means the constructor's hands are queued only once, even if the
            // panel is loaded again.
            Loaded -= HandGroupedListView_Loaded;

            _hands.ForEach(a => AddHandInvoke(a));
        }

        public DispatcherOperation AddHandInvoke(HandViewProps hand)
        {
            return Common.DispatcherHelper.Invoke(() => AddHand(hand), DispatcherPriority.Background);
        }

        public DispatcherOperation InsertHandInvoke(int index, HandViewProps hand)
        {
            return Common.DispatcherHelper.Invoke(() => InsertHand(index, hand), DispatcherPriority.Background);
        }

        public HandView AddHand(HandViewProps hand)
        {
            return InsertHand(Children.Count, hand);
        }

        public HandView InsertHand(int index, HandViewProps hand)
        {
            // When no focused player is set but a filter id is, the focus becomes the first player
            // matched by the filter's check cases. A missing proxy or no match leaves it null.
            if (hand.PlayerInFocus == null && hand.Context.FilterId != 0)
            {
                var proxy = Workflow.Get<FilterCheckProxyProvider>().GetProxy(hand.Context.FilterId);

                if (proxy != null)
                {
                    hand.PlayerInFocus = new HandAnalyzer(hand.Hand, null).CheckCases(proxy)?.FirstOrDefault();
                }
            }

            hand.Context.ReplayerHandListProvider = this;

            var handView = new HandView(hand);
            // The view starts transparent and fades to full opacity over 150 ms once it has
            // loaded.
            handView.Opacity = 0;

            Children.Insert(index, handView);

            // The first view placed in an empty panel gets no separator. Every later view shows
            // one, wherever it is inserted.
            if (Children.Count > 1)
            {
                handView.ShowSeparator();
            }

            handView.Loaded += (s, e) => handView.AnimateOpacity(1, OpacityAnimationDurationMs);

            // Using the same index as Children keeps ShownHandsIds in panel order for hands added
            // through this method.
            ShownHandsIds.Insert(index, hand.Hand.IdInDatabase);

            return handView;
        }

        public List<HandIdViewProps> GetReplayerHandList(Hand hand)
        {
            // Always returns an empty id list.
            return new List<HandIdViewProps>();
        }

        public List<HandViewProps> GetReplayerInitialHands(Hand hand)
        {
            // Returns the hands given to the constructor, not the views shown now, or an empty
            // list when that sequence is null.
            return _hands?.ToList() ?? new List<HandViewProps>();
        }
    }
}
