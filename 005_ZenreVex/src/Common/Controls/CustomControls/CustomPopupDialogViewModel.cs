using System;
using Common;
using ZenreVex.Model;

namespace ZenreVex.Common.Controls.CustomControls
{
    /// <summary>
    /// Holds a popup made for one place only (not stored among the popup profiles), such as the
    /// popup of a range report. Setting another popup, or none, raises SelectedEntityChanged.
    /// </summary>
    public class CustomPopupDialogViewModel : ObservableObject
    {
        private Popup _entity;

        public CustomPopupDialogViewModel(Popup entity)
        {
            _entity = entity;
        }

        public event Action<Popup> SelectedEntityChanged;

        public Popup Entity
        {
            get => _entity;
            set
            {
                if (ReferenceEquals(_entity, value))
                    return;

                _entity = value;
                RaisePropertyChanged(nameof(Entity));
                SelectedEntityChanged?.Invoke(value);
            }
        }
    }
}
