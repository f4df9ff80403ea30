using System.Linq;
using System.Windows;
using System.Windows.Documents;

namespace ObteTia.Extensions
{
    public static class AdornerExtensions
    {
        /// <summary>
        /// Returns the first adorner of type T placed on the element, or null when the element has
        /// no adorner layer or no such adorner.
        /// </summary>
        public static T GetAdorner<T>(this UIElement element) where T : Adorner
        {
            var layer = AdornerLayer.GetAdornerLayer(element);
            if (layer == null)
                return null;

            var adorners = layer.GetAdorners(element);
            if (adorners == null)
                return null;

            return adorners.OfType<T>().FirstOrDefault();
        }
    }
}
