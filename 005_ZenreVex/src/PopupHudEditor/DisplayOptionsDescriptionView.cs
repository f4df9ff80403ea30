using System.Windows.Controls;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Tooltip of the display options marker of a cell: the description of the options.
    /// </summary>
    public class DisplayOptionsDescriptionView : ContentControl
    {
        public DisplayOptionsDescriptionView(DisplayOptionsViewModel displayOptions)
        {
            Content = displayOptions.GetModel(new DisplayOptions()).GetDescriptionView();
        }
    }
}
