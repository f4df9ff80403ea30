using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Database;
using ZenreVex.Model;
using ZenreVex.PopupHudEditor.AddItemsToolbar;

namespace ZenreVex.PopupHudEditor
{
    public abstract partial class EditorViewModel
    {
        /// <summary>
        /// Builds the commands, the font/background/border dialogs (opened on the last applied
        /// value), the toolbar buttons and the filters tree; the panels open as they were left.
        /// </summary>
        protected EditorViewModel(string title)
        {
            PlayersRepository = Workflow.Get<PlayersRepository>();
            NavigationMenu = new NavigationMenuViewModel(title);
            CreateCommands();

            FontDialog = new TemplatableEntityDialogViewModel<FontOptions, FontOptionsViewModel>(this, x => new FontOptionsViewModel(x),
                ConfigEditorFontDialog.I.LastAppliedFont, ConfigEditorFontDialog.I.LastAppliedTemplatedFontId, ConfigEditorFontDialog.I.IsLastAppliedTemplatedFont);
            BackgroundDialog = new TemplatableEntityDialogViewModel<CellBackground, CellBackgroundViewModel>(this, x => new CellBackgroundViewModel(x),
                ConfigEditorBackgroundDialog.I.LastAppliedCustomBackground, ConfigEditorBackgroundDialog.I.LastAppliedTemplatedBackgroundId, ConfigEditorBackgroundDialog.I.IsLastAppliedTemplatedBackground);
            EditorBorderDialog = new TemplatableEntityDialogViewModel<BorderOptions, BorderOptionsViewModel>(this, x => new BorderOptionsViewModel(x),
                ConfigEditorBorderDialog.I.LastAppliedCustomBorder, ConfigEditorBorderDialog.I.LastAppliedTemplatedBorderId, ConfigEditorBorderDialog.I.IsLastAppliedTemplatedBorder);

            AddTableDialog = new AddTableDialogViewModel(this);
            AddNotesContainerButton = new AddNotesContainerButtonViewModel(this);
            AddHandsContainerButton = new AddHandsContainerButtonViewModel(this);
            AddPreflopDiagramButton = new AddPreflopDiagramButtonViewModel(this);
            AddTabsButton = new AddTabsButtonViewModel(this);
            AddPostflopDiagramButton = new AddPostflopDiagramButtonViewModel(this);

            FiltersTree = new MultiEntityRootFolder<Filter>(title, new UndoRedoManager());

            IsFiltersPanelCollapsed = ConfigPopupHudEditor.I.IsFiltersPanelCollapsed;
            IsPropertiesPanelCollapsed = ConfigPopupHudEditor.I.IsPropertiesPanelCollapsed;
            AllowDisplayOptions = true;
        }

        /// <summary>
        /// Shows the edited popup the way the program will show it.
        /// </summary>
        public abstract void PreviewExecute();

        public abstract bool PreviewCanExecute();
    }
}
