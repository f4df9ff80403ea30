/*
 * A button labelled COPY that, when clicked, copies the hand history text of the HandPlotInfo it
 * was built with to the clipboard through ClipboardHelper.
 */
using Common.Helpers;
using System.Windows.Controls;

namespace ZenreVex.DataView;
public class HandPlotCopyButton : Button
{
  private readonly HandPlotInfo hand;

  public HandPlotCopyButton(HandPlotInfo hand)
  {
    this.hand = hand;
    this.Content = new TextBlock { Text = "COPY", FontSize = HandPlotView.ButtonsFont.FontSize };
    this.Click += (s, e) => this.CopyHandHistory();
  }

  public override void OnApplyTemplate() => base.OnApplyTemplate();

  private void CopyHandHistory() => ClipboardHelper.Copy(this.hand.HandHistory);
}
