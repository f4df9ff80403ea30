/*
 * Prism event whose payload is typed only as object.
 */
using Microsoft.Practices.Prism.Events;

namespace ZenreVex.Database
{
  public class PlayersrRepositoryReloaded : CompositePresentationEvent<object>
  {
  }
}
