/*
 * A lazy, scrollable collection that holds hand ids and turns each one into full hand view props
 * by reading its hand from the database. It registers itself as the replayer provider on the
 * context of every id passed in. The replayer gets the full id list plus a list of the
 * collection's current items.
 */
using System.Collections.Generic;
using Common;
using System.Linq;
using ZenreVex.Database;
using ZenreVex.Common.Controls.ViewModels;
using ZenreVex.DataView.Controls;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView.HandList
{
    public class HandViewsLazyCollection : ScrollableLazyObservableCollection<HandIdViewProps, HandViewProps>, IReplayerHandListProvider
    {
        private readonly List<HandIdViewProps> hands;

        public HandViewsLazyCollection(List<HandIdViewProps> handIds, List<HandViewProps> initialValues = null, SessionAdvanced log = null) 
            : base(handIds, initialValues, log)
        {
            this.hands = handIds;

            foreach(var handId in handIds)
            {
                handId.Context.ReplayerHandListProvider = this;
            }
        }

        public override HandViewProps LoadItem(HandIdViewProps handIdViewProps)
        {
            // A null entry is treated as a caller error and throws.
            if (handIdViewProps == null) throw new System.ArgumentNullException(nameof(handIdViewProps));

            Hand hand = HandsFromDatabaseProvider.GetHand(handIdViewProps.HandId);

            // An id with no matching hand in the database yields null instead of view props.
            if (hand == null)
            {
                return null;
            }

            return handIdViewProps.ToHandViewProps(hand);
        }

        public List<HandIdViewProps> GetReplayerHandList(Hand hand)
        {
            // Returns the same list instance passed to the constructor, not a copy.
            return hands;
        }

        public List<HandViewProps> GetReplayerInitialHands(Hand hand)
        {
            return this.ToList();
        }
    }
}
