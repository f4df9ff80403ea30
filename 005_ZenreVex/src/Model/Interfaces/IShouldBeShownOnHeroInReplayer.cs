/*
 * Read-only flag saying whether an item is shown on the hero in the replayer.
 */
namespace ZenreVex.Model.Interfaces
{
    public interface IShouldBeShownOnHeroInReplayer
    {
        bool ShouldBeShownOnHeroInReplayer { get; }
    }
}
