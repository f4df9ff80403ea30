/*
 * Plain data holder that bundles a hand with a hero name, a filter group and a hand view context.
 * Each property only reads or writes its private field, with no checks.
 */
using Common;
using ZenreVex.DataView.Controls;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView.HandList
{
    public class HandGroupedListItem
    {
        private Hand hand;
        private string heroname;
        private FilterGroup group;
        private HandViewContext context;

        public Hand Hand { get => hand; set => hand = value; }
        public string Heroname { get => heroname; set => heroname = value; }
        public FilterGroup Group { get => group; set => group = value; }
        public HandViewContext Context { get => context; set => context = value; }
    }
}
