using ZenreVex.Model;

namespace ZenreVex.Common.Controls.CustomControls
{
    /// <summary>
    /// Holds a popup made for one place only (not stored among the popup profiles), such as the
    /// popup of a range report. Setting another popup, or none, raises SelectedEntityChanged.
    /// </summary>
    public class CustomPopupDialogViewModel : CustomEntityDialogViewModel<Popup>
    {
        public CustomPopupDialogViewModel(Popup entity)
            : base(entity)
        {
        }
    }
}
