using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Runtime.CompilerServices;
using Common;

namespace ZenreVex.Common
{
    public partial class ProgressView : UserControl
    {
    }
}
