/*
 * Builds a context menu that adds quick notes about a player to a hand, grouped by note group.
 * After initialization, it creates the commands and then builds the items under a single root
 * item. That root holds either one submenu per group in NoteGroups or, if NoteGroups is null, the
 * items of the single NoteGroup. Each group offers a custom-text entry, an empty-note entry, the
 * notes stored in QuickNotesRepository and a settings entry. Choosing a note passes it to
 * QuickNotesService and then may close the hosting window.
 */
using Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView
{
    public partial class QuickNoteMenu : Menu
    {
        /// <summary>
        /// Either this list or the single NoteGroup must be set before the menu is built; the list
        /// takes precedence when both are set.
        /// </summary>
        public static readonly DependencyProperty NoteGroupsProperty = DependencyProperty.Register(nameof(NoteGroups), typeof(IEnumerable<NoteGroup>), typeof(QuickNoteMenu), new PropertyMetadata(null));

        public static readonly DependencyProperty PlayerProperty = DependencyProperty.Register(nameof(Player), typeof(PlayerAliasKey), typeof(QuickNoteMenu), new PropertyMetadata(default(PlayerAliasKey)));
        public static readonly DependencyProperty RootHeaderProperty = DependencyProperty.Register(nameof(RootHeader), typeof(Object), typeof(QuickNoteMenu), new PropertyMetadata(null));
        public static readonly DependencyProperty HandProperty = DependencyProperty.Register(nameof(Hand), typeof(Hand), typeof(QuickNoteMenu), new PropertyMetadata(null));
        public static readonly DependencyProperty NoteGroupProperty = DependencyProperty.Register(nameof(NoteGroup), typeof(NoteGroup), typeof(QuickNoteMenu), new PropertyMetadata(null));
        public RelayCommand<NoteGroup> AddEmptyNoteCommand;
        public RelayCommand<NoteGroup> AddCustomNoteCommand;
        public RelayCommand<NoteGroup> OpenSettingsDialogCommand;
        private QuickNotesRepository noteRepository;
        private readonly IEnumerable<NoteGroup> noteGroups;

        public IEnumerable<NoteGroup> NoteGroups
        {
            get => (IEnumerable<NoteGroup>)GetValue(NoteGroupsProperty);
            set => SetValue(NoteGroupsProperty, value);
        }

        public PlayerAliasKey Player
        {
            get => (PlayerAliasKey)GetValue(PlayerProperty);
            set => SetValue(PlayerProperty, value);
        }

        public Object RootHeader
        {
            get => (Object)GetValue(RootHeaderProperty);
            set => SetValue(RootHeaderProperty, value);
        }

        public ZenreVex.ParseAndProcess.Hand Hand
        {
            get => (ZenreVex.ParseAndProcess.Hand)GetValue(HandProperty);
            set => SetValue(HandProperty, value);
        }

        public NoteGroup NoteGroup
        {
            get => (NoteGroup)GetValue(NoteGroupProperty);
            set => SetValue(NoteGroupProperty, value);
        }

        public MenuItem RootItem { get; set; }

        public QuickNoteMenu()
        {
        }

        /// <summary>
        /// Stores the constructor arguments in the dependency properties so that the build in
        /// OnInitialized can read them.
        /// </summary>
        public QuickNoteMenu(IEnumerable<NoteGroup> noteGroups, PlayerAliasKey player, Hand hand) : this()
        {
            this.noteGroups = noteGroups;
            this.Player = player;
            this.Hand = hand;
            this.NoteGroups = noteGroups;
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            // Commands must exist before the build, because each menu item copies the command
            // reference when it is created; building first would leave those items with null
            // commands.
            this.CreateCommands();
            this.RebuildMenu();
        }

        /// <summary>
        /// The root item is created once and only its children are cleared, so calling this again
        /// replaces the entries instead of adding duplicates.
        /// </summary>
        private void RebuildMenu()
        {
            if (this.RootItem == null)
            {
                this.RootItem = new MenuItem() { Header = this.RootHeader, Padding = new Thickness(2) };
                this.Items.Add(this.RootItem);
            }

            this.RootItem.Items.Clear();

            // Fetched here on every rebuild because AddNoteMenuItem reads stored notes through
            // this field.
            this.noteRepository = Workflow.Get<QuickNotesRepository>();
            if (this.NoteGroups != null)
            {
                foreach (var noteGroup in this.NoteGroups)
                {
                    var groupItem = new MenuItem() { Header = noteGroup.Title };
                    this.RootItem.Items.Add(groupItem);
                    this.AddNoteMenuItem(groupItem, noteGroup);
                }
            }
            else if (this.NoteGroup != null) // show notes directly under the root header without a group
            {
                this.AddNoteMenuItem(this.RootItem, this.NoteGroup);
            }
            else
            {
                // Neither source of groups is set, so there is nothing to show.
                throw new InvalidOperationException("Both NoteGroups and NoteGroup are null");
            }
        }

        /// <summary>
        /// Fills menuItem in a fixed order: custom text, empty note, the stored notes after a
        /// separator, then a separator and the settings entry.
        /// </summary>
        private void AddNoteMenuItem(MenuItem menuItem, NoteGroup noteGroup)
        {
            var newItem = new MenuItem() { Header = Properties.Common.NoText, Command = this.AddEmptyNoteCommand, CommandParameter = noteGroup };
            Common.CollapseOnDisabled.SetEnable(menuItem, true);

            // custom text menu item
            menuItem.Items.Add(this.CreateCustomNoteMenutItem(noteGroup));

            // empty note menu item
            menuItem.Items.Add(newItem);

            // user notes
            var g = this.noteRepository.Get(noteGroup.Id);
            // The repository returns null for a group with no stored record; the separator is
            // added only when at least one note exists, so an empty group gets just one separator.
            if (g != null && g.QuickNotes.Count > 0)
            {
                menuItem.Items.Add(new Separator());
                foreach (var quickNote in this.noteRepository.Get(noteGroup.Id).QuickNotes)
                {
                    menuItem.Items.Add(new MenuItem()
                    {
                        Header = quickNote.Text,
                        Command = new RelayCommand(() => this.AddQuickNote(quickNote.Text, noteGroup)),
                        CommandParameter = quickNote
                    });
                }
                
            }

            menuItem.Items.Add(new Separator());
            menuItem.Items.Add(new MenuItem()
            {
                Header = Properties.Common.SettingsWraped,
                Command = this.OpenSettingsDialogCommand,
                CommandParameter = noteGroup
            });
        }

        private void CreateCommands()
        {
            this.AddEmptyNoteCommand = new RelayCommand<NoteGroup>(this.AddEmptyNote);
            this.AddCustomNoteCommand = new RelayCommand<NoteGroup>(this.AddCustomNote);
            this.OpenSettingsDialogCommand = new RelayCommand<NoteGroup>(this.OpenSettingsDialog);
        }

        public MenuItem CreateCustomNoteMenutItem(NoteGroup noteGroup)
        {
            return new MenuItem() { Header = "Custom text...", Command = this.AddCustomNoteCommand, CommandParameter = noteGroup };
        }

        private void AddQuickNote(string quickNote, NoteGroup noteGroup)
        {
            // Records the note for the current Player and Hand, then closes the hosting window
            // when it allows that.
            Workflow.Get<QuickNotesService>().AddQuickNote(this.Player, noteGroup, quickNote, this.Hand);

            this.CloseWindow();
        }

        private void OpenSettingsDialog(NoteGroup noteGroup)
        {
            var quickNotesSettings = new QuickNotesSettingsWindow();
            var quickNoteRepository = Workflow.Get<QuickNotesRepository>();

            // A group with no saved notes gets a new empty record keyed by its Id, so the dialog
            // can still edit it and save it under that group.
            var noteGroupQuickNotes = quickNoteRepository.Get(noteGroup.Id);
            if (noteGroupQuickNotes == null)
            {
                noteGroupQuickNotes = new NoteGroupQuickNotes{ GroupId = noteGroup.Id };
            }

            quickNotesSettings.DataContext = new QuickNotesSettingsViewModel(noteGroupQuickNotes);
            quickNotesSettings.Topmost = true;
            quickNotesSettings.NoteGroupName = noteGroup.Title;
            // Show opens the window without blocking, so the menu keeps running while the dialog
            // is open.
            quickNotesSettings.Show();
        }

        private void AddCustomNote(NoteGroup noteGroup)
        {
            // Any earlier custom-note window is closed before a new one opens near the mouse.
            // CloseWindow is handed to the new window as a callback.
            AppWindowsHelper.CloseWindowsOfType<CustomNoteWindow>();
            WindowPositionHelper.SetToOpenNearMouseToFitMonitor(
                new CustomNoteWindow(this.Player, noteGroup, this.Hand, CloseWindow)).Show();
        }

        private void CloseWindow()
        {
            var window = this.FindParentWindow();
            // The window closes only if one is found and its CloseAfterNote attached property is
            // true; otherwise it stays open after a note is added.
            if (window != null && WindowAttachedProperties.GetCloseAfterNote(window))
            {
                window.Close();
            }
        }

        private void AddEmptyNote(NoteGroup noteGroup)
        {
            // A null text marks the note as empty.
            this.AddQuickNote(null, noteGroup);
        }

        private void UpdateMenu(NoteGroupQuickNotes noteGroupQuickNotes)
        {
            // Rebuilds only when the changed group is shown, either as the single NoteGroup or
            // among NoteGroups. For example, with NoteGroup Id 3, a change to GroupId 3 rebuilds,
            // while GroupId 4 does not unless it appears in NoteGroups.
            if (this.NoteGroup?.Id == noteGroupQuickNotes.GroupId || 
                this.NoteGroups != null && this.NoteGroups.Any(y => y.Id == noteGroupQuickNotes.GroupId))
            {
                this.RebuildMenu();
            }
        }
    }
}
