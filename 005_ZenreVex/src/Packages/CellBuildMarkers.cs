/*
 * Markers used when building cells; the only member is AvoidSplitByPositions, with value 0.
 */
namespace ZenreVex.Packages
{
    public enum CellBuildMarkers
    {
        AvoidSplitByPositions
    }
}
