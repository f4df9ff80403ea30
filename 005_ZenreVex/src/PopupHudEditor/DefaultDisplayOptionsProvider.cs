/*
 * Holds the display-options view model for the popup HUD editor, along with a hidden flag. The
 * constructor seeds it from a freshly constructed DisplayOptions model. Replacing DisplayOptions
 * raises a change notification so bound views pick up the new instance.
 */
using Common;
using ZenreVex.Config;
using System.Windows;

namespace ZenreVex.PopupHudEditor
{
    public class DefaultDisplayOptionsProvider : ObservableObject
    {
        private DisplayOptionsViewModel _displayOptions;
        private bool _isDisplayOptionsHidden;

        /// <summary>
        /// Starts with default display options.
        /// </summary>
        public DefaultDisplayOptionsProvider()
        {
            _displayOptions = new DisplayOptionsViewModel(new ZenreVex.Model.DisplayOptions());
        }

        public DisplayOptionsViewModel DisplayOptions
        {
            get { return _displayOptions; }
            set
            {
                // The notification is raised on every assignment, even when the same instance is
                // set again.
                _displayOptions = value;
                RaisePropertyChanged(nameof(DisplayOptions));
            }
        }

        public bool IsDisplayOptionsHidden
        {
            get { return _isDisplayOptionsHidden; }
            set { _isDisplayOptionsHidden = value; }
        }
    }
}
