using System;
using Common;
using ZenreVex.Common.UndoRedo.Zenmenia;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// One tickable condition of a hand strength cell (a hand value or a board texture on a
    /// street). Ticking and unticking are undoable.
    /// </summary>
    public class HandStrengthFlagViewModel : ObservableObject
    {
        private readonly UndoRedoManager _undoRedoManager;
        private bool _isSelected;

        public event Action<HandStrengthFlagViewModel> IsSelectedChanged;

        public HandStrengthFlagViewModel(bool isSelected, string title, UndoRedoManager undoRedoManager)
        {
            _isSelected = isSelected;
            Title = title;
            _undoRedoManager = undoRedoManager;
        }

        public string Title { get; }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected == value)
                    return;

                var oldValue = _isSelected;
                _undoRedoManager?.Push(new UndoRedoOperation<HandStrengthFlagViewModel>(x => x.IsSelected = oldValue), this, "HandStrengthFlag.IsSelected");

                _isSelected = value;
                RaisePropertyChanged(nameof(IsSelected));
                IsSelectedChanged?.Invoke(this);
            }
        }

        public override string ToString()
        {
            return Title;
        }
    }
}
