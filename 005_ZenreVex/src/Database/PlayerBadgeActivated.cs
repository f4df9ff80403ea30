/*
 * Prism event whose payload names an alias key, badge id and game type option.
 */
using ZenreVex.Model;
using Microsoft.Practices.Prism.Events;

namespace ZenreVex.Database
{
  public class PlayerBadgeActivated : CompositePresentationEvent<PlayersBadgeEventArgs>
  {
  }
}
