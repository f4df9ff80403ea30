/*
 * A WPF MenuBase subclass that adds no members or behaviour.
 */
using System.Windows.Controls.Primitives;

namespace ZenreVex.PopupHudEditor
{
    public class InnerMenu : MenuBase
    {
        public InnerMenu()
        {
        }
    }
}
