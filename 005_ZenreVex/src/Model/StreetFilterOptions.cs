using System;
using System.Collections.Generic;
using System.Linq;
using ZenreVex.Poker;
using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// The conditions of a filter on one street: the rows of actions (alternatives) and the street
    /// details (players and pot at the start of the street).
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class StreetFilterOptions
    {
        [ProtoMember(1, IsRequired = true)]
        public Streets Street;

        [ProtoMember(2)]
        public StreetDetails StreetDetails;

        [ProtoMember(3)]
        public List<ActionRow> ActionRows = new List<ActionRow>();

        public StreetFilterOptions()
        {
        }

        public StreetFilterOptions(Streets street)
        {
            Street = street;
        }

        /// <summary>
        /// The actions become one row.
        /// </summary>
        public StreetFilterOptions(Streets street, List<ActionInFilter> actions)
        {
            Street = street;
            ActionRows.Add(new ActionRow(actions));
        }

        /// <summary>
        /// Each list of actions becomes a row.
        /// </summary>
        public StreetFilterOptions(Streets street, params List<ActionInFilter>[] actionRows)
        {
            Street = street;
            ActionRows.AddRange(actionRows.Select(x => new ActionRow(x)));
        }

        public StreetDetails GetOrCreateStreetDetails()
        {
            if (StreetDetails == null)
                StreetDetails = new StreetDetails();

            return StreetDetails;
        }

        public bool HasAction()
        {
            return ActionRows.Any(x => x.Actions.Count > 0);
        }

        public bool IsDefault()
        {
            return (StreetDetails == null || StreetDetails.IsDefault()) && ActionRows.All(x => x.IsDefault());
        }

        public ActionRow CreateActionRow()
        {
            var actionRow = new ActionRow();
            ActionRows.Add(actionRow);
            return actionRow;
        }

        public ActionRow AddActionRow(params ActionInFilter[] actions)
        {
            var actionRow = new ActionRow(actions);
            ActionRows.Add(actionRow);
            return actionRow;
        }

        /// <summary>
        /// False when an action before this one in its row already satisfies filterFunc.
        /// </summary>
        public bool IsFirstAction(ActionInFilter action, Func<ActionInFilter, bool> filterFunc)
        {
            var row = ActionRows.FirstOrDefault(x => x.Actions.Contains(action));
            if (row == null)
                return false;

            return !row.Actions.TakeWhile(x => x != action).Any(filterFunc);
        }

        /// <summary>
        /// Same street with the same details and the same rows.
        /// </summary>
        public bool Alternative(StreetFilterOptions other)
        {
            if (other == null || other.Street != Street)
                return false;

            bool sameDetails = StreetDetails == null ? other.StreetDetails == null || other.StreetDetails.IsDefault() : StreetDetails.Alternative(other.StreetDetails);
            if (!sameDetails)
                return false;

            var rows = ActionRows.Where(x => !x.IsDefault()).ToList();
            var otherRows = other.ActionRows.Where(x => !x.IsDefault()).ToList();

            return rows.Count == otherRows.Count && rows.Zip(otherRows, (x, y) => x.Alternative(y)).All(x => x);
        }

        /// <summary>
        /// True when every hand matching the conditions of other on this street matches these
        /// conditions too (each row of other is covered by a row here). requiresHitCase is set
        /// when other narrows these conditions, so its hands still have to be checked.
        /// </summary>
        public bool Overlaps(StreetFilterOptions other, out bool requiresHitCase)
        {
            requiresHitCase = false;
            if (other == null || other.Street != Street)
                return false;

            bool isDetailsDefault = StreetDetails == null || StreetDetails.IsDefault();
            if (!isDetailsDefault && !StreetDetails.Overlaps(other.StreetDetails))
                return false;

            bool isExact = isDetailsDefault ? other.StreetDetails == null || other.StreetDetails.IsDefault() : StreetDetails.Alternative(other.StreetDetails);

            var rows = ActionRows.Where(x => !x.IsDefault()).ToList();
            var otherRows = other.ActionRows.Where(x => !x.IsDefault()).ToList();
            foreach (var otherRow in otherRows)
            {
                var coveringRow = rows.FirstOrDefault(x => x.Overlaps(otherRow));
                if (coveringRow == null)
                    return false;

                if (!otherRow.Overlaps(coveringRow))
                    isExact = false;
            }

            if (rows.Count != otherRows.Count)
                isExact = false;

            requiresHitCase = !isExact;
            return true;
        }
    }
}
