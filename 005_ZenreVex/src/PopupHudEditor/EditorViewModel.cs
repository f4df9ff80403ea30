/*
 * Backs the popup HUD editor window. It holds the root popup, the currently selected popup, the
 * style dialogs, the toolbar button models, the filters tree and the panel-collapse flags, and
 * raises change notifications for most of them so a bound view can follow. The font, background
 * and border observer handlers push a chosen value onto the selection of the selected popup's
 * selected stat page inside one undo transaction, then store that value in a config singleton and
 * save it. Undo, redo and the keyboard handler all reach the UndoRedoManager of that same stat
 * page, so the history they act on changes whenever SelectedPopup or its page changes. When the
 * window closes, the collapse flags are written back to config.
 */
using Common;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Input;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Database;
using ZenreVex.Model;
using ZenreVex.PopupHudEditor.AddItemsToolbar;
using System.Runtime.CompilerServices;

namespace ZenreVex.PopupHudEditor
{
    public partial class EditorViewModel : ObservableObject, ITemplatedEntityDialogObserver<FontOptions>,
        ITemplatedEntityDialogObserver<CellBackground>, ITemplatedEntityDialogObserver<BorderOptions>, IAddTable,
        IHasUndoRedoCommands, IParentWindowClosingObserver, IKeyboardScope
    {
        /// <summary>
        /// Resolved on every read rather than stored, so each stat page keeps its own history. It
        /// is null when there is no popup, no selected stat page, or no manager on that page, which
        /// is why UndoCanExecute and RedoCanExecute test it for null.
        /// </summary>
        public UndoRedoManager UndoRedoManager { [MethodImpl(MethodImplOptions.NoInlining)] get { return SelectedPopup?.SelectedStatPage?.UndoRedoManager; } }

        protected PlayersRepository PlayersRepository;
        private NavigationMenuViewModel _navigationMenu;
        private PopupViewModel _rootPopup;
        /// <summary>
        /// May hold null before anything is chosen. Readers go through SelectedPopup, which
        /// substitutes RootPopup in that case.
        /// </summary>
        private PopupViewModel _selectedPopup;
        private AddTableDialogViewModel _addTableDialog;
        private bool _allowNotesContainer;
        private bool _allowProfileDialog;
        private TemplatableEntityDialogViewModel<FontOptions, FontOptionsViewModel> _fontDialog;
        private TemplatableEntityDialogViewModel<CellBackground, CellBackgroundViewModel> _backgroundDialog;
        private TemplatableEntityDialogViewModel<BorderOptions, BorderOptionsViewModel> _editorBorderDialog;
        private bool _isPropertiesPanelCollapsed;
        private bool _isFiltersPanelCollapsed;
        private AddNotesContainerButtonViewModel _addNotesContainerButton;
        private AddHandsContainerButtonViewModel _addHandsContainerButton;
        private AddPreflopDiagramButtonViewModel _addPreflopDiagramButton;
        private AddTabsButtonViewModel _addTabsButton;
        private AddPostflopDiagramButtonViewModel _addPostflopDiagramButton;
        private MultiEntityRootFolder<Filter> _filtersTree;
        private bool _allowDisplayOptions;
        private ICommand _previewCommand;
        private ICommand _switchIsCollapsedPropertiesCommand;
        private ICommand _switchIsCollapsedFiltersCommand;
        private ICommand _undoCommand;
        private ICommand _redoCommand;
        public NavigationMenuViewModel NavigationMenu
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _navigationMenu; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                _navigationMenu = value;
                RaisePropertyChanged(nameof(NavigationMenu));
            }
        }

        /// <summary>
        /// The top-level popup of the editor, which is also the fallback for SelectedPopup.
        /// </summary>
        public PopupViewModel RootPopup
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _rootPopup; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The field is assigned before SelectedPopup because the selection setter falls
                // back to RootPopup on null. For example, assigning null here stores the new null
                // root as the selection rather than the old root.
                _rootPopup = value;
                // Loading a new root also makes it the selection, so style commands and undo
                // target it straight away.
                SelectedPopup = value;
                RaisePropertyChanged(nameof(RootPopup));
            }
        }

        public PopupViewModel SelectedPopup
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _selectedPopup ?? RootPopup; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                // Compares with the raw field, not the getter. Assigning the root while the field
                // is still null therefore counts as a change and raises the notification.
                if (_selectedPopup != value)
                {
                    // A null value stores the root instead, so after any assignment the field is
                    // null only when RootPopup itself is null.
                    if (value != null)
                        _selectedPopup = value;
                    else
                        _selectedPopup = RootPopup;
                    RaisePropertyChanged(nameof(SelectedPopup));
                }
            }
        }

        /// <summary>
        /// This property and the two Allow flags below raise no change notification, so a bound
        /// view sees only the value present when it reads it.
        /// </summary>
        public AddTableDialogViewModel AddTableDialog
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _addTableDialog; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _addTableDialog = value; }
        }

        public bool AllowNotesContainer
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _allowNotesContainer; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _allowNotesContainer = value; }
        }

        public bool AllowProfileDialog
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _allowProfileDialog; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _allowProfileDialog = value; }
        }

        public TemplatableEntityDialogViewModel<FontOptions, FontOptionsViewModel> FontDialog
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _fontDialog; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _fontDialog = value;
                RaisePropertyChanged(nameof(FontDialog));
            }
        }

        public TemplatableEntityDialogViewModel<CellBackground, CellBackgroundViewModel> BackgroundDialog
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _backgroundDialog; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _backgroundDialog = value;
                RaisePropertyChanged(nameof(BackgroundDialog));
            }
        }

        public TemplatableEntityDialogViewModel<BorderOptions, BorderOptionsViewModel> EditorBorderDialog
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _editorBorderDialog; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _editorBorderDialog = value;
                RaisePropertyChanged(nameof(EditorBorderDialog));
            }
        }

        /// <summary>
        /// Flipped by SwitchIsCollapsedPropertiesCommand and stored to ConfigPopupHudEditor in
        /// OnParentWindowClosing.
        /// </summary>
        public bool IsPropertiesPanelCollapsed
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _isPropertiesPanelCollapsed; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                _isPropertiesPanelCollapsed = value;
                RaisePropertyChanged(nameof(IsPropertiesPanelCollapsed));
            }
        }

        /// <summary>
        /// Flipped by SwitchIsCollapsedFiltersCommand and stored together with the properties flag
        /// when the window closes.
        /// </summary>
        public bool IsFiltersPanelCollapsed
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _isFiltersPanelCollapsed; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _isFiltersPanelCollapsed = value;
                RaisePropertyChanged(nameof(IsFiltersPanelCollapsed));
            }
        }

        public AddNotesContainerButtonViewModel AddNotesContainerButton
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _addNotesContainerButton; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                _addNotesContainerButton = value;
                RaisePropertyChanged(nameof(AddNotesContainerButton));
            }
        }

        public AddHandsContainerButtonViewModel AddHandsContainerButton
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _addHandsContainerButton; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                _addHandsContainerButton = value;
                RaisePropertyChanged(nameof(AddHandsContainerButton));
            }
        }

        public AddPreflopDiagramButtonViewModel AddPreflopDiagramButton
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _addPreflopDiagramButton; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                _addPreflopDiagramButton = value;
                RaisePropertyChanged(nameof(AddPreflopDiagramButton));
            }
        }

        public AddTabsButtonViewModel AddTabsButton
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _addTabsButton; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                _addTabsButton = value;
                RaisePropertyChanged(nameof(AddTabsButton));
            }
        }

        public AddPostflopDiagramButtonViewModel AddPostflopDiagramButton
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _addPostflopDiagramButton; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _addPostflopDiagramButton = value;
                RaisePropertyChanged(nameof(AddPostflopDiagramButton));
            }
        }

        public MultiEntityRootFolder<Filter> FiltersTree
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _filtersTree; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                _filtersTree = value;
                RaisePropertyChanged(nameof(FiltersTree));
            }
        }

        public bool AllowDisplayOptions
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _allowDisplayOptions; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                _allowDisplayOptions = value;
                RaisePropertyChanged(nameof(AllowDisplayOptions));
            }
        }

        /// <summary>
        /// Callers pass either a custom font with id 0, or null with a template id. The templated
        /// flag is derived from the id: templateId 7 sets IsLastAppliedTemplatedFont to true, while
        /// 0 sets it to false. The singleton is saved after all three fields are set.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CommitFontOptionsToDatabase(FontOptions newFontOptions, int templateId)
        {
            ConfigEditorFontDialog.I.LastAppliedFont = newFontOptions;
            ConfigEditorFontDialog.I.LastAppliedTemplatedFontId = templateId;
            ConfigEditorFontDialog.I.IsLastAppliedTemplatedFont = templateId != 0;
            ConfigEditorFontDialog.I.Save();
        }

        /// <summary>
        /// Applies a custom font only to selected cells whose content implements
        /// IHasTemplatableFontOptionsViewModel; OfType drops every other content. Each cell
        /// receives the result of its own CloneByProto call rather than the shared entity. A null
        /// template is passed alongside it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnApplyCustomEntityExecute(FontOptions entity)
        {
            // When no popup or no stat page is selected, nothing changes and nothing is saved to
            // config.
            if (SelectedPopup != null && SelectedPopup.SelectedStatPage != null)
            {
                // One transaction around the loop lets a single undo revert the font on every
                // affected cell together.
                using (new UndoTransaction(UndoRedoManager, "OnApplyCustomEntityExecute"))
                {
                    SelectedPopup.SelectedStatPage.GetSelectedCells()
                        .Select(x => x.Content).OfType<IHasTemplatableFontOptionsViewModel>()
                        .ForEach(item => item.FontOptions.SetValuesUndoable(entity.CloneByProto(), null));
                }

                // Runs after the using block closes, so the config write happens outside the undo
                // transaction. Id 0 marks the stored font as custom.
                CommitFontOptionsToDatabase(entity, 0);
            }
        }

        /// <summary>
        /// Mirrors the custom path: it passes null as the custom value and a CloneByProto of the
        /// template as the second argument. The template's Id is recorded afterwards, so a template
        /// whose Id is 0 is stored as non-templated.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnApplyTemplateExecute(Template<FontOptions> templatedEntity)
        {
            if (SelectedPopup != null && SelectedPopup.SelectedStatPage != null)
            {
                using (new UndoTransaction(UndoRedoManager, "OnApplyTemplateExecute"))
                {
                    SelectedPopup.SelectedStatPage.GetSelectedCells()
                        .Select(x => x.Content).OfType<IHasTemplatableFontOptionsViewModel>()
                        .ForEach(item => item.FontOptions.SetValuesUndoable(null, templatedEntity.CloneByProto()));
                }

                CommitFontOptionsToDatabase(null, templatedEntity.Id);
            }
        }

        /// <summary>
        /// Same pattern as the font commit. A non-zero templateId marks the background as
        /// templated, and 0 marks it as custom.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CommitCellBackgroundToDatabase(CellBackground newCellBackground, int templateId)
        {
            ConfigEditorBackgroundDialog.I.LastAppliedCustomBackground = newCellBackground;
            ConfigEditorBackgroundDialog.I.LastAppliedTemplatedBackgroundId = templateId;
            ConfigEditorBackgroundDialog.I.IsLastAppliedTemplatedBackground = templateId != 0;
            ConfigEditorBackgroundDialog.I.Save();
        }

        /// <summary>
        /// Unlike the font handler, every selected cell is changed, because Background belongs to
        /// the cell itself rather than to its content.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnApplyCustomEntityExecute(CellBackground customValue)
        {
            if (SelectedPopup != null && SelectedPopup.SelectedStatPage != null)
            {
                using (new UndoTransaction(UndoRedoManager, "OnApplyCustomEntityExecute"))
                {
                    SelectedPopup.SelectedStatPage.GetSelectedCells()
                        .ForEach(x => x.Background.SetValuesUndoable(customValue.CloneByProto(), null));
                }

                CommitCellBackgroundToDatabase(customValue, 0);
            }
        }

        /// <summary>
        /// The template is cloned once per cell. After the transaction, only its Id reaches the
        /// config.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnApplyTemplateExecute(Template<CellBackground> template)
        {
            if (SelectedPopup != null && SelectedPopup.SelectedStatPage != null)
            {
                using (new UndoTransaction(UndoRedoManager, "OnApplyTemplateExecute"))
                {
                    SelectedPopup.SelectedStatPage.GetSelectedCells()
                        .ForEach(x => x.Background.SetValuesUndoable(null, template.CloneByProto()));
                }

                CommitCellBackgroundToDatabase(null, template.Id);
            }
        }

        /// <summary>
        /// Same pattern as the other commits. The flag follows templateId != 0, and the border
        /// value is null whenever a template is applied.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CommitEditorBorderToDatabase(BorderOptions newBorderOptions, int templateId)
        {
            ConfigEditorBorderDialog.I.LastAppliedCustomBorder = newBorderOptions;
            ConfigEditorBorderDialog.I.LastAppliedTemplatedBorderId = templateId;
            ConfigEditorBorderDialog.I.IsLastAppliedTemplatedBorder = templateId != 0;
            ConfigEditorBorderDialog.I.Save();
        }

        /// <summary>
        /// Borders go through each stats table's SetBorderToSelectedCells instead of the cell list,
        /// so every table on the page applies the border to its own selected cells. The entity is
        /// passed without CloneByProto.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnApplyCustomEntityExecute(BorderOptions entity)
        {
            if (SelectedPopup != null && SelectedPopup.SelectedStatPage != null)
            {
                using (new UndoTransaction(UndoRedoManager, ""))
                {
                    SelectedPopup.SelectedStatPage.GetStatsTables()
                        .ForEach(x => x.SetBorderToSelectedCells(entity, null));
                }

                CommitEditorBorderToDatabase(entity, 0);
            }
        }

        /// <summary>
        /// The template object itself is handed to each table, with null as the custom border.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnApplyTemplateExecute(Template<BorderOptions> template)
        {
            if (SelectedPopup != null && SelectedPopup.SelectedStatPage != null)
            {
                using (new UndoTransaction(UndoRedoManager, ""))
                {
                    SelectedPopup.SelectedStatPage.GetStatsTables()
                        .ForEach(x => x.SetBorderToSelectedCells(null, template));
                }

                CommitEditorBorderToDatabase(null, template.Id);
            }
        }

        /// <summary>
        /// Builds the five RelayCommands. Their property setters raise no notification, so this has
        /// to run before a view binds to them and before OnKeyPressed reads UndoCommand or
        /// RedoCommand.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CreateCommands()
        {
           
                PreviewCommand =
                    new RelayCommand(PreviewExecute,
                        PreviewCanExecute);
           


                SwitchIsCollapsedFiltersCommand = new RelayCommand(SwitchIsCollapsedFiltersExecute);
                // The CanExecute delegates read UndoRedoManager fresh on each query, so
                // availability follows whichever stat page is selected at that moment.
                UndoCommand =
                    new RelayCommand(UndoCommandExecute, UndoCanExecute);
                RedoCommand =
                    new RelayCommand(RedoExecute, RedoCanExecute);
                SwitchIsCollapsedPropertiesCommand = new RelayCommand(SwitchIsCollapsedPropertiesExecute);
           
        }

        public ICommand PreviewCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _previewCommand; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _previewCommand = value; }
        }

        public ICommand SwitchIsCollapsedPropertiesCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _switchIsCollapsedPropertiesCommand; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _switchIsCollapsedPropertiesCommand = value; }
        }

        public ICommand SwitchIsCollapsedFiltersCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _switchIsCollapsedFiltersCommand; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                _switchIsCollapsedFiltersCommand = value;
            }
        }

        public ICommand UndoCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _undoCommand; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _undoCommand = value; }
        }

        public ICommand RedoCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _redoCommand; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _redoCommand = value; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SwitchIsCollapsedPropertiesExecute()
        {
            // Goes through the property setter so the change notification reaches the bound panel.
            IsPropertiesPanelCollapsed = !IsPropertiesPanelCollapsed;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SwitchIsCollapsedFiltersExecute()
        {
            IsFiltersPanelCollapsed = !IsFiltersPanelCollapsed;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UndoExecute()
        {
          
        }

        /// <summary>
        /// Relies on UndoCanExecute having already confirmed that a manager with undo operations
        /// exists, as OnKeyPressed checks before executing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UndoCommandExecute()
        {
            UndoRedoManager.Undo();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool UndoCanExecute()
        {
            // False while no stat page or manager is selected, which keeps the Undo command from
            // dereferencing a null manager.
            return UndoRedoManager != null && UndoRedoManager.HasUndoOperations;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RedoExecute()
        {
            // Like undo, this expects RedoCanExecute to have passed first.
            UndoRedoManager.Redo();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool RedoCanExecute()
        {
            return UndoRedoManager != null && UndoRedoManager.HasRedoOperations;
        }

        /// <summary>
        /// IAddTable entry point. It forwards the size to the selected page's
        /// CreateTableInCenterCommand with the first two arguments fixed at 0. For example,
        /// AddTable(3, 2) sends CreateTableCommandParameter(0, 0, 3, 2). Nothing happens when the
        /// selected popup has no selected stat page.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddTable(int columns, int rows)
        {
            if (SelectedPopup.SelectedStatPage != null)
                SelectedPopup.SelectedStatPage.CreateTableInCenterCommand.Execute(
                    new CreateTableCommandParameter(0, 0, columns, rows));
        }

        /// <summary>
        /// Selecting anything in the working area moves SelectedPopup to the PopupViewModel
        /// returned by ViewModelTreeHelper.FindParent. If that is null, the setter falls back to
        /// the root.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnItemInWorkingAreaSelected(ViewModelBase item)
        {
            SelectedPopup = ViewModelTreeHelper.FindParent<PopupViewModel>(item);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnStatPageItemRemoved(StatPageItemViewModel removedItem)
        {
            // Acts only when the removed item held the popup that is currently selected. Selection
            // then moves to the popup found above the removed item, so style commands and undo
            // stop targeting the removed popup.
            if (SelectedPopup == removedItem.Content && removedItem.Content is PopupViewModel)
                SelectedPopup = ViewModelTreeHelper.FindParent<PopupViewModel>(removedItem);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnParentWindowClosing()
        {
            // Saves only when at least one flag differs from the stored value. Closing without
            // toggling either panel writes nothing.
            if (ConfigPopupHudEditor.I.IsFiltersPanelCollapsed != IsFiltersPanelCollapsed
                || ConfigPopupHudEditor.I.IsPropertiesPanelCollapsed != IsPropertiesPanelCollapsed)
            {
                ConfigPopupHudEditor.I.IsFiltersPanelCollapsed = IsFiltersPanelCollapsed;
                ConfigPopupHudEditor.I.IsPropertiesPanelCollapsed = IsPropertiesPanelCollapsed;
                ConfigPopupHudEditor.I.Save();
            }
        }

        /// <summary>
        /// Returns true for Ctrl+Z and Ctrl+Y even when nothing can be undone or redone, so those
        /// keys count as handled either way. Modifiers must equal Control exactly, so Ctrl+Shift+Z
        /// matches neither branch. Delete and every other key return false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool OnKeyPressed(System.Windows.Input.KeyEventArgs e)
        {
            if (Keyboard.Modifiers == ModifierKeys.Control && e.Key == Key.Z)
            {
                // The CanExecute check guards against a missing manager or an empty history before
                // Undo is called.
                if (UndoCommand.CanExecute(null))
                {
                    UndoCommand.Execute(null);
                }
                return true;
            }
            else if (Keyboard.Modifiers == ModifierKeys.Control && e.Key == Key.Y)
            {
                if (RedoCommand.CanExecute(null))
                {
                    RedoCommand.Execute(null);
                }
                return true;
            }
            else if (e.Key == Key.Delete)
            {
                // Deletion takes the selected stat page of RootPopup rather than of SelectedPopup.
                // It runs that page's DeleleSelectedItemsCommand when both exist.
                PopupViewModel popup = RootPopup;
                if (popup != null)
                {
                   var page = popup.SelectedStatPage;
                    if (page != null)
                    {
                        page.DeleleSelectedItemsCommand.Execute(null);
                    }
                }
            }
            return false;
        }
    }
}
