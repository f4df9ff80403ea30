/*
 * An observable, scrollable collection of loaded hand view props. It registers itself as the
 * replayer hand-list provider on the context of every item, both for the initial values and for
 * each later insert. The replayer gets an empty id list and a copy of the current items.
 */
using Common;
using System.Collections.Generic;
using System.Linq;
using ZenreVex.Common.Controls.ViewModels;
using ZenreVex.DataView.Controls;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView.HandList
{
    public class HandViewCollection : ScrollableObservableCollection<HandViewProps>, IReplayerHandListProvider
    {
        private readonly List<HandViewProps> hands;

        public HandViewCollection(List<HandViewProps> values, SessionAdvanced log = null) : base(values, log)
        {
            this.hands = values;

            foreach(var value in values)
            {
                value.Context.ReplayerHandListProvider = this;
            }
        }

        public List<HandIdViewProps> GetReplayerHandList(Hand hand)
        {
            return new List<HandIdViewProps>();
        }

        public List<HandViewProps> GetReplayerInitialHands(Hand hand)
        {
            // Builds a new list from the current contents, so later inserts are included.
            return this.ToList();
        }

        protected override void InsertItem(int index, HandViewProps item)
        {
            // The base insert runs first, then the item's context is pointed at this collection.
            base.InsertItem(index, item);
            item.Context.ReplayerHandListProvider = this;
        }
    }
}
