using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// A sequence of actions that must all happen on a street, in this order. The rows of a street
    /// are alternatives (OR).
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class ActionRow
    {
        [ProtoMember(1)]
        public List<ActionInFilter> Actions = new List<ActionInFilter>();

        public ActionRow()
        {
        }

        public ActionRow(IEnumerable<ActionInFilter> actions)
        {
            Actions = actions.ToList();
        }

        /// <summary>
        /// A row without actions sets no condition.
        /// </summary>
        public bool IsDefault()
        {
            return Actions.Count == 0;
        }

        /// <summary>
        /// Same actions with the same conditions in the same order.
        /// </summary>
        public bool Alternative(ActionRow other)
        {
            if (other == null || other.Actions.Count != Actions.Count)
                return false;

            for (int i = 0; i < Actions.Count; i++)
            {
                if (!IsSameAction(Actions[i], other.Actions[i]))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Every action of other is covered by the action at the same place in this row, so a hand
        /// matching other matches this row too. The actions must have been prepared with
        /// PrepareToOverlapCheking.
        /// </summary>
        public bool Overlaps(ActionRow other)
        {
            if (other == null || other.Actions.Count != Actions.Count)
                return false;

            for (int i = 0; i < Actions.Count; i++)
            {
                if (!Actions[i].Overlaps(other.Actions[i]))
                    return false;
            }

            return true;
        }

        private static bool IsSameAction(ActionInFilter action, ActionInFilter other)
        {
            return action.Type == other.Type
                && action.IsPlayersAction == other.IsPlayersAction
                && action.Positions == other.Positions
                && action.PlayerId == other.PlayerId
                && action.IsStatRangesAppliedToLeftVillains == other.IsStatRangesAppliedToLeftVillains
                && action.Pars.ContainsEqualItems(other.Pars)
                && action.StatRanges.Count == other.StatRanges.Count
                && action.StatRanges.Zip(other.StatRanges, (x, y) => x.FilterId == y.FilterId && x.MinOpportuniesCount == y.MinOpportuniesCount && Equals(x.Range, y.Range)).All(x => x);
        }
    }
}
