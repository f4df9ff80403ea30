using System.Windows.Input;
using Common;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Asks the size of a new table and has the owner create it.
    /// </summary>
    public class AddTableDialogViewModel : ObservableObject
    {
        private readonly IAddTable owner;
        private int columns = 2;
        private int rows = 2;

        public AddTableDialogViewModel(IAddTable owner)
        {
            this.owner = owner;
            AddTableCommand = new RelayCommand(() => this.owner.AddTable(Columns, Rows), () => Columns > 0 && Rows > 0);
        }

        public int Columns
        {
            get { return columns; }
            set
            {
                columns = value;
                RaisePropertyChanged(nameof(Columns));
            }
        }

        public int Rows
        {
            get { return rows; }
            set
            {
                rows = value;
                RaisePropertyChanged(nameof(Rows));
            }
        }

        public ICommand AddTableCommand { get; }
    }
}
