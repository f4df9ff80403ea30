namespace ZenreVex.Model
{
    /// <summary>
    /// Short id of a filter id, as given by FilterIdRepository (kept in its config file).
    /// </summary>
    public static class FilterShortIdExtensions
    {
        public static ushort GetFilterShortId(this int filterId)
        {
            return FilterIdRepository.I.GetShort(filterId);
        }

        /// <summary>
        /// The id of a filter group from the short id its statistics are stored under; 0 when the
        /// short id was never given.
        /// </summary>
        public static int GetFilterGroupLongId(this int filterGroupShortId)
        {
            return FilterIdRepository.I.GetId((ushort)filterGroupShortId);
        }
    }
}
