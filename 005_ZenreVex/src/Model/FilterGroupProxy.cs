using ZenreVex.Common;

namespace ZenreVex.Model
{
    /// <summary>
    /// A group of hands or boards (FilterGroup) prepared for checking: the hand strength and the
    /// preflop range of the group's filter.
    /// </summary>
    public class FilterGroupProxy
    {
        public FilterGroupProxy(FilterGroup group)
        {
            Group = group;
            Filter = group.FilterId.GetEntity<Filter>();
            HandStrength = FilterCheckProxy.BuildHandStrengthProxy(Filter?.HandStregth);
            PreflopRange = Filter?.HandStregth != null && !Filter.HandStregth.IsFullPreflopRange ? Filter.HandStregth.PreflopRange : null;
        }

        public FilterGroup Group { get; }

        public int Id => Group.Id;

        public ushort ShortId => Group.ShortId;

        /// <summary>
        /// The filter describing the group; null when it no longer exists.
        /// </summary>
        public Filter Filter { get; }

        public HandStrengthProxy HandStrength { get; }

        /// <summary>
        /// The preflop hands (169 cells) of the group; null for any hand.
        /// </summary>
        public bool[] PreflopRange { get; }

        public override string ToString()
        {
            return Group?.ToString();
        }
    }
}
