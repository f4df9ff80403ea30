using ZenreVex.Model;

namespace ZenreVex.Database
{
  /// <summary>
  /// Mutable fields with no checks, so publishers must set both.
  /// </summary>
  public class ColorMarkerChangedEventArgs
  {
    public ColorMarker ColorMarker;

    public PlayerAliasKey PlayerAliasKey;
  }
}
