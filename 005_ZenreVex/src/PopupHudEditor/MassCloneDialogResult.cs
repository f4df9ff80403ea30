using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// What the mass clone dialog asked for: clone each filter narrowed by positions, stacks and
    /// player count (by parameters), or with the actions of a template filter imposed on it (by
    /// custom filter); how the clones are named; whether the display conditions of the copied cells
    /// are narrowed too.
    /// </summary>
    public class MassCloneDialogResult
    {
        public bool CloneByParameters = true;

        /// <summary>
        /// No position (0) and all positions both mean no restriction.
        /// </summary>
        public Positions PlayerPosition;

        public Positions VillainPosition;

        public Range EffStackOnFirstActionRange = Range.ZeroToInf;

        public bool IsEffStacksizeInBB = true;

        public bool IsEffStackAmongVpiped;

        public Range InitialStacksizeRange = Range.ZeroToInf;

        public bool IsInitialStacksizeInBB = true;

        /// <summary>
        /// 2..10 means no restriction.
        /// </summary>
        public Range PlayersCount = new Range(2, 10);

        public bool ApplyDisplayConditions;

        public bool CloneByCustomFilter;

        /// <summary>
        /// Template whose actions, details and hand options are imposed on each clone.
        /// </summary>
        public Filter CustomFilter;

        public string Prefix;

        public string Suffix;

        public string SubstringToReplace;

        public string ReplaceStringValue;

        /// <summary>
        /// A stored filter with the clone's name is overwritten by the clone.
        /// </summary>
        public bool OverwriteExistingFiltersWithSameName;

        /// <summary>
        /// The clone's name: the substring replaced (when one is given), then the prefix and suffix
        /// added. "Raise 1st" with prefix "BTN " gives "BTN Raise 1st".
        /// </summary>
        public string GetNewFilterName(string name)
        {
            var newName = name ?? string.Empty;

            if (!string.IsNullOrEmpty(SubstringToReplace))
                newName = newName.Replace(SubstringToReplace, ReplaceStringValue ?? string.Empty);

            return (Prefix ?? string.Empty) + newName + (Suffix ?? string.Empty);
        }
    }
}
