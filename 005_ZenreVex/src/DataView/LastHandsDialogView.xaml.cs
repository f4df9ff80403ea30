/*
 * Shows a player's last hands in a dialog, with a checkbox that limits the list to hands with
 * known cards. The checkbox state is read from and saved to the notes-icon config, and each change
 * rebuilds the list from the last-hands provider.
 */
namespace ZenreVex.DataView
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;

    using global::Common;

    using ZenreVex.Config;
    using ZenreVex.DataView.HandList;
    using ZenreVex.Import;
    using ZenreVex.Model;
    using ZenreVex.ParseAndProcess;

    /// <summary>
    /// Interaction logic for LastHandsDialogView.xaml
    /// </summary>
    public partial class LastHandsDialogView
    {
        public PlayerAliasKey Player { get; set; }
        public int MaxHandsCount { get; set; }
        public List<NoteGroup> NoteGroups { get; set; }

        public LastHandsDialogView(PlayerAliasKey player, int maxHandsCount, List<NoteGroup> noteGroups)
        {
            Player = player;
            MaxHandsCount = maxHandsCount;
            NoteGroups = noteGroups;
            InitializeComponent();
            // The checkbox starts from the saved setting, and the list is built once for it.
            CheckBoxShowdownsOnly.IsChecked = ConfigNotesIcon.I.ToShowOnlyWithShowdown;
            UpdateView(ConfigNotesIcon.I.ToShowOnlyWithShowdown);
        }
        
        /// <summary>
        /// Persists the choice before rebuilding, so later dialogs open with the same filter.
        /// </summary>
        private void OnCheckBoxShowdownsOnlyChecked(object sender, RoutedEventArgs e)
        {
            ConfigNotesIcon.I.ToShowOnlyWithShowdown = true;
            ConfigNotesIcon.I.Save();
            UpdateView(true);
        }

        private void OnCheckBoxShowdownsOnlyUnchecked(object sender, RoutedEventArgs e)
        {
            ConfigNotesIcon.I.ToShowOnlyWithShowdown = false;
            ConfigNotesIcon.I.Save();
            UpdateView(false);
        }

        private void UpdateView(bool showdownsOnly)
        {
            ILastHandsProvider lastHandsProvider = Workflow.Get<ILastHandsProvider>();
            // MaxHandsCount limits the fetch before the minimum-pot filter runs, so fewer hands
            // can show: asking for 50 where 10 pots are below the minimum leaves 40.
            ContentControlHandList.Content =
                HandListView.Create((showdownsOnly ? lastHandsProvider.GetLastHandsKnownCards(Player, MaxHandsCount).Where(x => x.FinalPotSizeInBB >= ConfigNotesIcon.I.MinPotSizeToShowInBB) 
                    : lastHandsProvider.GetLastHands(Player, MaxHandsCount).Where(x => x.FinalPotSizeInBB >= ConfigNotesIcon.I.MinPotSizeToShowInBB)).Select(GetHandViewProp)
                .ToList()).RestrictHeight();
        }

        private HandViewProps GetHandViewProp(Hand x)
        {
            // Focuses the single player, and for an alias key adds a focused-player provider built
            // from the key; otherwise that provider is null.
            return HandViewProps.Create(x).Player(Player.SinglePlayer)
                                      .Player(Player.IsAlias ? new PlayerAliasKeyFocusedPlayerProvider(Player) : null)
                                      .NoteGroups(NoteGroups).Build();
        }
    }
}
