/*
 * Backs one cell of a table size picker, holding its row, its column and whether it is selected.
 * The Row, Column and IsSelected setters raise a change notification on every assignment, even
 * when the value is unchanged. SelectCell is a plain property without notification, so a binding
 * sees a new command only if it is assigned before the binding reads it.
 */
using System.Windows.Input;

using Common;

namespace ZenreVex.Common
{
    public class TableSizeSelectionCellViewModel : ObservableObject
    {
        private int _row;
        private int _column;
        private bool _isSelected;
        private ICommand _selectCell;

        public int Row
        {
            get => _row;
            set
            {
                _row = value; 
                RaisePropertyChanged("Row");
            }
        }

        public int Column
        {
            get => _column;
            set
            {
                _column = value; 
                RaisePropertyChanged("Column");
            }
        }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                _isSelected = value; 
                RaisePropertyChanged("IsSelected");
            }
        }

        public ICommand SelectCell
        {
            get => _selectCell;
            set => _selectCell = value;
        }

        /// <summary>
        /// Marks this cell as selected and nothing else; other cells are left as they are.
        /// </summary>
        private void SelectCellExecute()
        {
            IsSelected = true;
        }
    }
}
