/*
 * Stats that may be required on import; numbering starts at 1, so 0 matches no member.
 */
namespace ZenreVex.Model
{
    public enum RequiredStats
    {
        FoldToStealBBvsBTN = 1,
        FoldToStealSBvsBTN,
        CallToStealBBvsBTN,
        CallToStealSBvsBTN,
        RaiseToStealBBvsBTN,
        RaiseToStealSBvsBTN
    }
}
