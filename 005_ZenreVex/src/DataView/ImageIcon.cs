using System.Windows.Controls;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Button showing only an icon.
    /// </summary>
    public class ImageIcon : Button
    {
    }
}
