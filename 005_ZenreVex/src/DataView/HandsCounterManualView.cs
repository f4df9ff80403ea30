/*
 * Shows a badge with a hand count for one player and one counter filter, taken from
 * HandsCounterDataProvider. The first count is read in the constructor. Later counts arrive
 * through the HandsCounterValueChanged event and are applied on the dispatcher thread. A mouse
 * press stores a timestamp and the release compares against it. Only a press held longer than 500
 * ms reports the counter as checked to the provider.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using ZenreVex.Common;
using ZenreVex.Import;
using ZenreVex.Model;
using Common;
using ZenreVex.DataView.HandList;
using ZenreVex.DataView.Reports;
using Clipboard = System.Windows.Clipboard;

namespace ZenreVex.DataView
{
    public class HandsCounterManualView : System.Windows.Controls.Border
    {
        private readonly HandsCounterCellContent handsCounter;
        private readonly StatisticsViewData data;
        private PlayerAliasKey player;
        private readonly HandsCounterDataProvider _handsCounterDataProvider;
        private TextBlock radarText;

        /// <summary>
        /// Time of the last left-button press, read on release to tell a long press from a click.
        /// </summary>
        private DateTime clickTime;

        /// <summary>
        /// Badge with the number of the player's hands that hit the counter's filter and were not
        /// checked yet; a long press marks them checked.
        /// </summary>
        public HandsCounterManualView(HandsCounterCellContent handsCounter, StatisticsViewData data)
        {
            this.handsCounter = handsCounter;
            this.data = data;
            player = data.PlayerAliasKey;
            _handsCounterDataProvider = Workflow.Get<HandsCounterDataProvider>();

            radarText = new TextBlock().WithFontOptions(handsCounter.FontOptions);
            Child = radarText;
            // Starts hidden and stays hidden until UpdateValue receives a nonzero count.
            Visibility = Visibility.Collapsed;

            UpdateValue(_handsCounterDataProvider.GetUncheckedHandsCount(handsCounter.FilterId, player));

            MouseLeftButtonDown += (s, e) => HandsCounterManualView_MouseDown();
            MouseLeftButtonUp += (s, e) => HandsCounterManualView_MouseUp();
            Workflow.EventAggregator.GetEvent<HandsCounterValueChanged>().Subscribe(_handsCounterDataProvider_CounterValueChanged);
        }

        private void _handsCounterDataProvider_CounterValueChanged(HandsCounterValueChangedArgs args)
        {
            // The event is shared by all counters, so only changes for this badge's player and
            // filter id are applied; DispatcherHelper.Invoke keeps the TextBlock update on the
            // dispatcher thread.
            if (args.PlayerAliasKey.Equals(player) && args.CounterFilterId == handsCounter.FilterId)
                DispatcherHelper.Invoke(() => this.UpdateValue(args.NewHandsCount));
        }

        private void HandsCounterManualView_MouseDown()
        {
            this.clickTime = DateTime.Now;
        }

        private void HandsCounterManualView_MouseUp()
        {
            // A release within 500 ms is a plain click and does nothing; for example, pressed at 0
            // ms and released at 700 ms, the counter is reported checked.
            if ((DateTime.Now - clickTime).TotalMilliseconds <= 500)
                return;

            _handsCounterDataProvider.OnCounterChecked(handsCounter.FilterId, player);
        }

        private void UpdateValue(int value)
        {
            // A zero count only clears the text; visibility is switched on the first time a
            // nonzero count arrives.
            if (value == 0)
                this.radarText.Text = null;
            else
            {
                this.radarText.Text = value.ToString();
                this.Visibility = Visibility.Visible;
            }

        }
    }
}
