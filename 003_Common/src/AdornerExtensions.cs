/*
 * Extension helpers that find, add and remove adorners on a UIElement through the AdornerLayer
 * that WPF resolves for it. Each method first looks up that layer and returns quietly when there
 * is none. Matching is by exact runtime type, so subclasses of the requested type are neither
 * found nor removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;

namespace Common
{
  public static class AdornerExtensions
  {
    public static void RemoveAdornersByType(this UIElement el, Type adornerType)
    {
      var layer = AdornerLayer.GetAdornerLayer(el);
      if (layer == null)
      {
        return;
      }

      var elocuenteAdorners = layer.GetAdorners(el);
      // GetAdorners returns null, not an empty array, when the element has no adorners, hence this
      // check.
      if (elocuenteAdorners == null)
      {
        return;
      }

      foreach (var adorner in elocuenteAdorners.Where(a => a.GetType() == adornerType))
      {
        layer.Remove(adorner);
      }
    }

    public static void AddAdorner(this UIElement el, Adorner adorner)
    {
      var layer = AdornerLayer.GetAdornerLayer(el);
      if (layer == null)
      {
        return;
      }

      layer.Add(adorner);
    }

    public static T GetAdorner<T>(this UIElement el) where T : Adorner
    {
      var layer = AdornerLayer.GetAdornerLayer(el);
      if (layer == null)
      {
        return null;
      }

      var elocuenteAdorners = layer.GetAdorners(el);
      if (elocuenteAdorners == null)
      {
        return null;
      }

      return (T)elocuenteAdorners.FirstOrDefault(x => x.GetType() == typeof(T));
    }

    public static IEnumerable<T> GetAdorners<T>(this UIElement el) where T : Adorner
    {
      var layer = AdornerLayer.GetAdornerLayer(el);
      if (layer == null)
      {
        // Yields null rather than an empty sequence when there is no layer, so callers must check
        // the result.
        return null;
      }

      var elocuenteAdorners = layer.GetAdorners(el);
      if (elocuenteAdorners == null)
      {
        return null;
      }

      return elocuenteAdorners.Where(x => x.GetType() == typeof(T)).Select(x => (T)x).ToList();
    }
  }
}
