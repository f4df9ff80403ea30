/*
 * View model for one cell of a hand strength filter card, holding tick flags for flop, turn and
 * river hand values and board types. SetModel turns the model's bit masks into one flag view model
 * per enum value, and GetModel folds the ticked flags back into those masks. Any flag toggle, or a
 * change to the opening or closing bracket counts, rebuilds a WPF Paragraph that shows the cell as
 * readable text, and serialises it to XAML in FormattedText. Bracket counts and the leading NOT
 * are changed through undoable setters that record the previous value with the shared
 * UndoRedoManager.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using Common;
using static Common.Workflow;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;
using ZenreVex.Properties;

namespace ZenreVex.FilterEditor
{
    public class HandStrengthCardCellViewModel : ViewModelBase<HandStrengthCardCell>, ISelectable
    {
        /// <summary>
        /// Hex colour for the bracket runs, turned into a brush with ToBrush each time the
        /// paragraph is rebuilt.
        /// </summary>
        public static string ScopesForegroundBrush = "#1AA3C3";

        #region Fields

        private HandStrengthCardViewModel _parentCard;
        private readonly UndoRedoManager _undoRedoManager;
        /// <summary>
        /// While true, UpdateParagraph returns at once, so the text is not rebuilt during bulk
        /// changes.
        /// </summary>
        private bool _escape;
        private Paragraph _paragraph;
        private string _formattedText;
        private bool _isSelected;
        private bool _isEmpty;
        private int _leftScopesCount;
        private int _rightScopesCount;

        private bool _startsWithNot;

        private Dictionary<HandValues, HandStrengthFlagViewModel> _flopHandValues;
        private Dictionary<HandValues, HandStrengthFlagViewModel> _turnHandValues;
        private Dictionary<HandValues, HandStrengthFlagViewModel> _riverHandValues;
        private Dictionary<FlopBoard, HandStrengthFlagViewModel> _flopBoardFlags;
        private Dictionary<TurnBoard, HandStrengthFlagViewModel> _turnBoardFlags;
        private Dictionary<RiverBoard, HandStrengthFlagViewModel> _riverBoardFlags;
        private ICommand _removeNotCommand;

        #endregion

        #region Properties

        public HandStrengthCardViewModel ParentCard { get => _parentCard; set => _parentCard = value; }

        #endregion

        #region Constructors

        /// <summary>
        /// A null model gives a cell with no condition ticked.
        /// </summary>
        public HandStrengthCardCellViewModel(HandStrengthCardCell model, UndoRedoManager undoRedoManager, HandStrengthCardViewModel parentCard)
            : base(model, false, parentCard)
        {
            _undoRedoManager = undoRedoManager;
            _parentCard = parentCard;
            // A new cell counts as empty until UpdateParagraph finds a ticked flag.
            _isEmpty = true;
            // The dictionaries must exist before SetModel, which only adds to them.
            FlopHandValues = new Dictionary<HandValues, HandStrengthFlagViewModel>();
            TurnHandValues = new Dictionary<HandValues, HandStrengthFlagViewModel>();
            RiverHandValues = new Dictionary<HandValues, HandStrengthFlagViewModel>();
            FlopBoardFlags = new Dictionary<FlopBoard, HandStrengthFlagViewModel>();
            TurnBoardFlags = new Dictionary<TurnBoard, HandStrengthFlagViewModel>();
            RiverBoardFlags = new Dictionary<RiverBoard, HandStrengthFlagViewModel>();
            CreateCommands();
            SetModel(model);
        }

        #endregion

        #region Command Handlers

        #endregion

        #region Methods

        public override void SetModel(HandStrengthCardCell model)
        {
            // Suppresses rebuilding while flags are being created, so the text is built once at
            // the end.
            _escape = true;

            foreach (var handStrength in EnumHelper.GetValues<HandValues>())
            {
                string handStrengthTitle = GetHandStrengthFromOperation(handStrength);

                // A flag is ticked when its enum value shares any bit with the model's mask. A
                // member with value zero never comes out ticked, since value & mask is then 0.
                // Dictionary.Add throws on a key that is already present, so this fills
                // dictionaries that start empty, as the constructor leaves them.
                FlopHandValues.Add(handStrength, CreateFlag(model != null && (handStrength & model.FlopHandValueMask) != 0, handStrengthTitle));
                TurnHandValues.Add(handStrength, CreateFlag(model != null && (handStrength & model.TurnHandValueMask) != 0, handStrengthTitle));
                RiverHandValues.Add(handStrength, CreateFlag(model != null && (handStrength & model.RiverHandValueMask) != 0, handStrengthTitle));
            }

            foreach (var flopBoard in EnumHelper.GetValues<FlopBoard>())
                FlopBoardFlags.Add(flopBoard, this.CreateFlag(model != null && (flopBoard & model.FlopBoardMask) != 0, this.GetHandStrengthFromOperation(flopBoard)));

            foreach (var turnBoard in EnumHelper.GetValues<TurnBoard>())
                TurnBoardFlags.Add(turnBoard, this.CreateFlag(model != null && (turnBoard & model.TurnBoardMask) != 0, this.GetHandStrengthFromOperation(turnBoard)));

            foreach (var riverBoard in EnumHelper.GetValues<RiverBoard>())
                RiverBoardFlags.Add(riverBoard, this.CreateFlag(model != null && (riverBoard & model.RiverBoardMask) != 0, this.GetHandStrengthFromOperation(riverBoard)));

            _escape = false;

            this.UpdateParagraph();
        }

        /// <summary>
        /// Uses the enum member's name as the resource key for the localized title;
        /// ResourceManager.GetString gives null when no such key exists.
        /// </summary>
        private string GetHandStrengthFromOperation(object value) => HandStrengths.ResourceManager.GetString(value.ToString());

        public override HandStrengthCardCell GetModel(HandStrengthCardCell model)
        {
            // Each mask is cleared first, so a flag unticked since the last write is dropped. The
            // keys of ticked flags are then ORed in; for example, two ticked values A and B give A
            // | B. The model passed in is changed in place and returned.
            model.FlopHandValueMask = HandValues.None;
            FlopHandValues.Where(x => x.Value.IsSelected).ForEach(x => model.FlopHandValueMask |= x.Key);

            model.TurnHandValueMask = HandValues.None;
            TurnHandValues.Where(x => x.Value.IsSelected).ForEach(x => model.TurnHandValueMask |= x.Key);

            model.RiverHandValueMask = HandValues.None;
            RiverHandValues.Where(x => x.Value.IsSelected).ForEach(x => model.RiverHandValueMask |= x.Key);

            model.FlopBoardMask = FlopBoard.None;
            FlopBoardFlags.Where(x => x.Value.IsSelected).ForEach(x => model.FlopBoardMask |= x.Key);
            model.TurnBoardMask = TurnBoard.None;
            TurnBoardFlags.Where(x => x.Value.IsSelected).ForEach(x => model.TurnBoardMask |= x.Key);
            model.RiverBoardMask = RiverBoard.None;
            RiverBoardFlags.Where(x => x.Value.IsSelected).ForEach(x => model.RiverBoardMask |= x.Key);

            return model;
        }

        public Paragraph Paragraph { get => _paragraph; set { _paragraph = value; this.RaisePropertyChanged(nameof(Paragraph)); } }

        public string FormattedText { get => _formattedText; set { _formattedText = value; this.RaisePropertyChanged(nameof(FormattedText)); } }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                // The event goes out only on a real change, but PropertyChanged is raised on every
                // set.
                if (_isSelected != value)
                {
                    _isSelected = value;
                    EventAggregator.GetEvent<HandStrengthCellIsSelectedChanged>().Publish(this);
                }

                this.RaisePropertyChanged(nameof(IsSelected));
            }
        }

        public bool IsEmpty
        {
            get => _isEmpty;
            set
            {
                if (_isEmpty != value)
                {
                    _isEmpty = value;
                    EventAggregator.GetEvent<HandStrengthCellIsEmptyChanged>().Publish(this);
                }

                this.RaisePropertyChanged(nameof(IsEmpty));
            }
        }

        public int LeftScopesCount
        {
            get => _leftScopesCount;
            set
            {
                // Every set rebuilds the paragraph, even when the value is unchanged.
                _leftScopesCount = value;
                this.UpdateParagraph();
                this.RaisePropertyChanged(nameof(LeftScopesCount));
            }
        }

        public int RightScopesCount
        {
            get => _rightScopesCount;
            set
            {
                _rightScopesCount = value;
                this.UpdateParagraph();
                this.RaisePropertyChanged(nameof(RightScopesCount));
            }
        }

        /// <summary>
        /// Not shown in the paragraph; it only enables RemoveNotCommand.
        /// </summary>
        public bool StartsWithNot { get => _startsWithNot; set { _startsWithNot = value; this.RaisePropertyChanged(nameof(StartsWithNot)); } }

        /// <summary>
        /// The property setters replace a whole dictionary without wiring its flags to
        /// OnHandStrengthFlagSelectionChanged; only flags made by CreateFlag rebuild the text when
        /// toggled.
        /// </summary>
        public Dictionary<HandValues, HandStrengthFlagViewModel> FlopHandValues { get => _flopHandValues; set => _flopHandValues = value; }
        public Dictionary<HandValues, HandStrengthFlagViewModel> TurnHandValues { get => _turnHandValues; set => _turnHandValues = value; }
        public Dictionary<HandValues, HandStrengthFlagViewModel> RiverHandValues { get => _riverHandValues; set => _riverHandValues = value; }

        public Dictionary<FlopBoard, HandStrengthFlagViewModel> FlopBoardFlags { get => _flopBoardFlags; set => _flopBoardFlags = value; }
        public Dictionary<TurnBoard, HandStrengthFlagViewModel> TurnBoardFlags { get => _turnBoardFlags; set => _turnBoardFlags = value; }
        public Dictionary<RiverBoard, HandStrengthFlagViewModel> RiverBoardFlags { get => _riverBoardFlags; set => _riverBoardFlags = value; }

        private void CreateCommands()
        {
            RemoveNotCommand = new RelayCommand(RemoveNotHandler, RemoveNotCanBeExecuted);
        }

        public ICommand RemoveNotCommand { get => _removeNotCommand; set => _removeNotCommand = value; }

        #endregion

        #region Private methods

        private HandStrengthFlagViewModel CreateFlag(bool isSelected, string title)
        {
            HandStrengthFlagViewModel handStrengthFlagViewModel = new HandStrengthFlagViewModel(isSelected, title, _undoRedoManager);
            // This subscription is what rebuilds the cell text whenever a single flag is toggled.
            handStrengthFlagViewModel.IsSelectedChanged += this.OnHandStrengthFlagSelectionChanged;

            return handStrengthFlagViewModel;
        }

        private void UpdateParagraph()
        {
            if (_escape)
                return;

            // The paragraph is rebuilt from nothing each time rather than edited.
            Paragraph = new Paragraph();

            string leftScopes = this.GenerateScopesString(LeftScopesCount, "(");
            if (leftScopes != null)
                Paragraph.Inlines.Add(new Run(leftScopes) { Foreground = ScopesForegroundBrush.ToBrush() });

            bool any = false;

            // Sections are written in a fixed order: flop, turn and river hand values, then flop,
            // turn and river boards. The running flag is passed as newLine, so a line break comes
            // before a section only if an earlier one wrote text. The call comes before "|| any"
            // so that it always runs; with the operands swapped, later sections would be skipped
            // once any were true.
            any = this.GenerateInlines(FlopHandValues, HandStrengths.Flop, false);
            any = this.GenerateInlines(TurnHandValues, HandStrengths.Turn, any) || any;
            any = this.GenerateInlines(RiverHandValues, HandStrengths.River, any) || any;
            any = this.GenerateInlines(FlopBoardFlags, HandStrengths.FlopBoard, any) || any;
            any = this.GenerateInlines(TurnBoardFlags, HandStrengths.TurnBoard, any) || any;
            any = this.GenerateInlines(RiverBoardFlags, HandStrengths.RiverBoard, any) || any;

            string rightScopes = this.GenerateScopesString(RightScopesCount, ")");
            if (rightScopes != null)
                Paragraph.Inlines.Add(new Run(rightScopes) { Foreground = ScopesForegroundBrush.ToBrush() });

            // Reset to null, because the loop below appends to the field.
            FormattedText = null;

            // ToList copies the inlines before they are serialised one by one; FormattedText is
            // the concatenation of each inline's XAML.
            foreach (var block in Paragraph.Inlines.ToList())
            {
                FormattedText += XamlWriter.Save(block);
            }

            // Only ticked flags count, so a cell with brackets and no ticks is still empty.
            IsEmpty = !any;
        }

        /// <summary>
        /// Walks values in EnumHelper.GetValues order rather than dictionary order, skipping keys
        /// that are missing or unticked. The first ticked value writes an optional line break and a
        /// bold "name: " header, and each later one is joined by the OrCaps word. For example,
        /// ticked values A and B give "Flop: A OR B". Returns whether anything was written.
        /// </summary>
        private bool GenerateInlines<T>(Dictionary<T, HandStrengthFlagViewModel> arr, string name, bool newLine = true)
        {
            bool anySelected = false;

            foreach (var value in EnumHelper.GetValues<T>())
            {
                if (!arr.TryGetValue(value, out HandStrengthFlagViewModel handStrengthViewModel) || !handStrengthViewModel.IsSelected)
                    continue;

                if (anySelected)
                {
                    Paragraph.Inlines.Add(" " + HandStrengths.OrCaps + " ");
                }
                else
                {
                    if (newLine)
                        Paragraph.Inlines.Add(new LineBreak());

                    Paragraph.Inlines.Add(new Run(name + ": ") { FontWeight = System.Windows.FontWeights.Bold });
                    anySelected = true;
                }

                Paragraph.Inlines.Add(handStrengthViewModel.Title);
            }

            return anySelected;
        }

        /// <summary>
        /// Repeats the symbol count times: a count of 3 with "(" gives "(((". For zero or a
        /// negative count it returns null, and the caller then adds no run.
        /// </summary>
        private string GenerateScopesString(int count, string symbol)
        {
            string s = null;

            for (int i = 0; i < count; ++i)
                s += symbol;
            return s;
        }

        public void SetLeftScopesCount(int count)
        {
            // The old value is captured before the change. The undo action calls this same method
            // with it, so applying the action also records the value it replaces.
            int countBuf = LeftScopesCount;

            _undoRedoManager.Push(x => SetLeftScopesCount(countBuf), this, "");

            LeftScopesCount = count;
        }

        public void SetRightScopesCount(int count)
        {
            int countBuf = RightScopesCount;

            _undoRedoManager.Push(x => SetRightScopesCount(countBuf), this, "");

            RightScopesCount = count;
        }

        public void SetStartsWithNot(bool value)
        {
            bool buf = StartsWithNot;

            // Unlike the bracket setters, the undo action acts on its lambda argument x, with this
            // passed as the target.
            _undoRedoManager.Push(x => x.SetStartsWithNot(buf), this, "");

            StartsWithNot = value;
        }

        #endregion

        #region Event Handlers

        private void RemoveNotHandler()
        {
            // Goes through the undoable setter, so removing the NOT can be undone.
            this.SetStartsWithNot(false);
        }

        private bool RemoveNotCanBeExecuted()
        {
            // The command is enabled only while the cell starts with NOT.
            return this.StartsWithNot;
        }

        private void OnHandStrengthFlagSelectionChanged(HandStrengthFlagViewModel obj)
        {
            this.UpdateParagraph();
        }

        #endregion
    }
}
