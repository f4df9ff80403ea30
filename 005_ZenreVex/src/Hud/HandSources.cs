/*
 * Names the sources a hand can come from: auto import, dynamic or replayer.
 */
namespace ZenreVex.Hud
{
    public enum HandSources
    {
        AutoImport,
        Dynamic,
        Replayer
    }
}
