/*
 * Prism event whose payload is a ColorMarkerChangedEventArgs marker change.
 */
using ZenreVex.Model;
using Microsoft.Practices.Prism.Events;

namespace ZenreVex.Database
{
  public class ColorMarkerChanged : CompositePresentationEvent<ColorMarkerChangedEventArgs>
  {

  }
}
