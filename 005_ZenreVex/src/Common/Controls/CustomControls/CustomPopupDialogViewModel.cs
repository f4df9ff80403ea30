using System.Windows.Input;
using Common;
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

        /// <summary>
        /// Takes a copy of the profile's popup, so later edits of the profile leave it unchanged.
        /// </summary>
        public ICommand TakeCommand => new RelayCommand<PopupProfile>(profile => Entity = profile.Popup.CloneByProto(), profile => profile != null);
    }
}
