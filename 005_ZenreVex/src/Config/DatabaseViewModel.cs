/*
 * A named database entry for display, with an optional size and an edit-mode flag; Name and
 * IsInEditMode notify bindings when set.
 */
using Common;

namespace ZenreVex.Config
{
    public class DatabaseViewModel : ObservableObject
    {
        public DatabaseViewModel(string name, string sizeString = null)
        {
            Name = name;
            SizeString = sizeString;
        }

        private string name;

        public string Name
        {
            get { return name;}
            set
            {
                name = value;
                RaisePropertyChanged(nameof(Name));
            }
        }

        private bool isInEditMode;

        public bool IsInEditMode
        {
            get { return isInEditMode; }
            set
            {
                isInEditMode = value;
                RaisePropertyChanged(nameof(IsInEditMode));
            }
        }

        private string sizeString;

        public string SizeString
        {
            get { return sizeString; }
            // Unlike the other properties, this setter raises no change notification.
            set { sizeString = value; }
        }

        public override string ToString()
        {
            // With no size the text is just the name; Name "main" and SizeString "2 GB" give "main
            // (2 GB)".
            if (SizeString == null)
            {
                return Name;
            }
            return $"{Name} ({SizeString})";
        }
    }
}
