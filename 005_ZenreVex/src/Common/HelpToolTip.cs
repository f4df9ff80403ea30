/*
 * A control that marks every ToolTipOpening event reaching it as handled, which keeps tooltips
 * from opening.
 */
using System.Runtime.CompilerServices;
using System.Windows.Controls;

namespace ZenreVex.Common
{
    public class HelpToolTip : Control
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public HelpToolTip()
        {
            this.AddHandler(ToolTipService.ToolTipOpeningEvent, new ToolTipEventHandler((sender, e) => e.Handled = true));
        }
    }
}
