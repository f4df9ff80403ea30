/*
 * A TEXT button that, when clicked, asks the IShowHandHistoryService obtained from Workflow to
 * display the hand's raw history. It then copies that same history text to the clipboard.
 */
using System.Windows;
using System.Windows.Controls;
using ObteTia;
using Common;
using System.Windows.Media.Effects;
using Common.Helpers;
using ZenreVex.DataView;
using ZenreVex.Replayer;

namespace ZenreVex.DataView
{
    public class HandPlotTextButton : Button
    {
        private readonly HandPlotInfo _hand;

        public HandPlotTextButton(HandPlotInfo hand)
        {
            _hand = hand;
            Content = new TextBlock { Text = "TEXT", FontSize = HandPlotView.ButtonsFont.FontSize };
            Click += (s, e) => OpenTextClickEvent();
        }

        private void OpenTextClickEvent()
        {
            Workflow.GetOrThrow<IShowHandHistoryService>().ShowHandHistory(_hand.HandHistory, false);
            ClipboardHelper.Copy(_hand.HandHistory);
        }
    }
}
