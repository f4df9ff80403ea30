using Common.Helpers;
using System.Windows.Controls;

namespace ZenreVex.DataView;
/// <summary>
/// Button that copies the hand's raw history text to the clipboard.
/// </summary>
public class HandPlotCopyButton : Button
{
  private readonly HandPlotInfo hand;

  public override void OnApplyTemplate() => base.OnApplyTemplate();

  private void CopyHandHistory() => ClipboardHelper.Copy(this.hand.HandHistory);
}
