/*
 * Payload shared by the badge activated and badge deactivated events: which alias key, which badge
 * id and which game type option.
 */
using ZenreVex.Model;

namespace ZenreVex.Database
{
  public class PlayersBadgeEventArgs
  {
    public PlayerAliasKey PlayerAliasKey;
    public int BadgeId;
    public GameTypeOption GameTypeOption;

    public PlayersBadgeEventArgs(PlayerAliasKey playerAliasKey, int badgeId, GameTypeOption gameTypeOption)
    {
      PlayerAliasKey = playerAliasKey;
      BadgeId = badgeId;
      GameTypeOption = gameTypeOption;
    }
  }
}
