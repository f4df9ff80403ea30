/*
 * Empty user control that adds nothing to UserControl.
 */
using System.Windows.Controls;

namespace ZenreVex.Config
{
    public class ConfigDatabasesView : UserControl
    {
    }
}
