/*
 * Prism event class whose payload is one plain integer value.
 */
using ZenreVex.Model;
using Microsoft.Practices.Prism.Events;

namespace ZenreVex.Database
{
  public class PlayerBaseStatsLoaded : CompositePresentationEvent<int>
  {
  }
}
