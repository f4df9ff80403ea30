using System.Windows;

namespace ZenreVex.Common.Controls.AttachedEvents
{
    /// <summary>
    /// Mouse event on an element that draws its parts itself; DrawnElement is the part under the
    /// mouse, as found by the element's IDrawnElementsHitTester.
    /// </summary>
    public class DrawnElementEventArgs : RoutedEventArgs
    {
        public DrawnElementEventArgs(RoutedEvent routedEvent, object source, object drawnElement)
            : base(routedEvent, source)
        {
            DrawnElement = drawnElement;
        }

        public object DrawnElement { get; }
    }
}
