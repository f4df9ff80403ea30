/*
 * Payload pairing a color marker with the player alias key it applies to. Each constructor builds
 * that key in its own way: one from a numeric alias id, the other from a single nickname-room
 * player.
 */
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
  public class ColorMarkerChangedEventArgs
  {
    public ColorMarker ColorMarker;

    public PlayerAliasKey PlayerAliasKey;

    public ColorMarkerChangedEventArgs(int aliasId, ColorMarker colorMarker)
    {
      ColorMarker = colorMarker;
      PlayerAliasKey = PlayerAliasKey.FromAlias(aliasId);
    }

    public ColorMarkerChangedEventArgs(NicknameRoom player, ColorMarker colorMarker)
    {
      ColorMarker = colorMarker;
      PlayerAliasKey = PlayerAliasKey.FromSinglePlayer(player);
    }
  }
}
