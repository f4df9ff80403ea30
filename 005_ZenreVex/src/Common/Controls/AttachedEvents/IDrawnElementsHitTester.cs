using System.Windows;

namespace ZenreVex.Common.Controls.AttachedEvents
{
    /// <summary>
    /// An element that draws its parts itself and tells which part lies at a point; null for none.
    /// </summary>
    public interface IDrawnElementsHitTester
    {
        object GetHitedDrawnElement(Point point);
    }
}
