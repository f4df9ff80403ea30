using Common;

namespace ZenreVex.Common
{
    /// <summary>
    /// The menu bar at the top of a tool window, showing the window's title.
    /// </summary>
    public class NavigationMenuViewModel : ObservableObject
    {
        private string title;

        public NavigationMenuViewModel(string title)
        {
            this.title = title;
        }

        public string Title
        {
            get => title;
            set
            {
                title = value;
                RaisePropertyChanged(nameof(Title));
            }
        }
    }
}
