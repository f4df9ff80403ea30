using System.Windows;
using System.Windows.Controls;
using Common;
using Gurock.SmartInspect;
using ZenreVex.Config;
using ZenreVex.Model;
using ZenreVex.Properties;

namespace ZenreVex.Common
{
    public partial class BaseStatsRangeView : UserControl
    {

    }
}
