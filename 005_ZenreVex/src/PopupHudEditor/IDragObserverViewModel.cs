using System.Windows;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// View model moved or resized by the thumbs of its view: the thumb's alignment tells which
    /// edge or corner is dragged (centre and centre is a move).
    /// </summary>
    public interface IDragObserverViewModel
    {
        void OnDragStarted(double actualWidth, double actualHeight);

        void OnDragDelta(double shiftX, double shiftY, HorizontalAlignment thumbHorizontalAlignment, VerticalAlignment thumbVerticalAlightment);

        void OnDragCompleted();
    }
}
