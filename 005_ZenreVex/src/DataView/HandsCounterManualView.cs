using System;
using System.Windows;
using System.Windows.Controls;
using ZenreVex.Common;
using ZenreVex.Gui.Controls;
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

        private DateTime clickTime;

        private void _handsCounterDataProvider_CounterValueChanged(HandsCounterValueChangedArgs args)
        {
            // Events for another player or another counter filter are ignored. The text change
            // goes through DispatcherHelper because it touches UI elements.
            if (args.PlayerAliasKey.Equals(player) && args.CounterFilterId == handsCounter.FilterId)
                DispatcherHelper.Invoke(() => this.UpdateValue(args.NewHandsCount));
        }

        private void HandsCounterManualView_MouseDown()
        {
            this.clickTime = DateTime.Now;
        }

        private void HandsCounterManualView_MouseUp()
        {
            // A press released within 500 ms is ignored; only a press held longer marks the
            // counter as checked.
            if ((DateTime.Now - clickTime).TotalMilliseconds <= 500)
                return;

            _handsCounterDataProvider.OnCounterChecked(handsCounter.FilterId, player);
        }

        private void UpdateValue(int value)
        {
            // Zero clears the text but leaves Visibility as it is; any other value also makes the
            // badge visible.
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
