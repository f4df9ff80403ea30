using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Common;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Marks a stat value that has notes written on it: the text gets a dotted underline and the
    /// notes as its tooltip, kept up to date when notes on the stat are saved. The opportunity
    /// limits say up to which sample sizes the stat and its against-hero value are shown.
    /// </summary>
    public class StatNoteMarkerVisibilityController
    {
        public static readonly DependencyProperty StatNoteMarkerVisibilityControllerProperty = DependencyProperty.RegisterAttached(
            "StatNoteMarkerVisibilityController", typeof(StatNoteMarkerVisibilityController), typeof(StatNoteMarkerVisibilityController),
            new PropertyMetadata(null));

        private readonly TextBlock _view;
        private readonly StatisticsViewData _data;
        private readonly int _filterId;

        public StatNoteMarkerVisibilityController(TextBlock view, StatisticsViewData data, int filterId,
            int maxOppsStat, int maxOppsVsHero, int maxOppsStatForAutoVsHero, int maxOppsVsHeroForAutoVsHero)
        {
            _view = view;
            _data = data;
            _filterId = filterId;
            MaxOppsStat = maxOppsStat;
            MaxOppsVsHero = maxOppsVsHero;
            MaxOppsStatForAutoVsHero = maxOppsStatForAutoVsHero;
            MaxOppsVsHeroForAutoVsHero = maxOppsVsHeroForAutoVsHero;

            Update(data.FilterIdsWithNotes != null && data.FilterIdsWithNotes.Contains(filterId),
                data.PlayerNotes?.Notes?.Where(x => x.FilterId == filterId).Select(x => x.Text));

            Workflow.EventAggregator.GetEvent<NotesOnStatSaved>().Subscribe(OnNotesOnStatSaved);
        }

        public int MaxOppsStat { get; }
        public int MaxOppsVsHero { get; }
        public int MaxOppsStatForAutoVsHero { get; }
        public int MaxOppsVsHeroForAutoVsHero { get; }

        public static StatNoteMarkerVisibilityController GetStatNoteMarkerVisibilityController(DependencyObject obj) =>
            (StatNoteMarkerVisibilityController)obj.GetValue(StatNoteMarkerVisibilityControllerProperty);

        public static void SetStatNoteMarkerVisibilityController(DependencyObject obj, StatNoteMarkerVisibilityController value) =>
            obj.SetValue(StatNoteMarkerVisibilityControllerProperty, value);

        private void OnNotesOnStatSaved(NotesSavedEventArgs args)
        {
            if (args.FilterId != _filterId || !Equals(args.Player, _data.PlayerAliasKey))
                return;

            var notes = args.PlayerNotes?.Notes?.Where(x => x.FilterId == _filterId).ToList();
            _view.Dispatcher.Invoke(() => Update(notes != null && notes.Count > 0, notes?.Select(x => x.Text)));
        }

        private void Update(bool hasNotes, System.Collections.Generic.IEnumerable<string> texts)
        {
            _view.TextDecorations = hasNotes ? TextDecorations.Underline : null;
            _view.ToolTip = hasNotes && texts != null ? string.Join("\n", texts.Where(x => !string.IsNullOrWhiteSpace(x))) : null;
        }
    }
}
