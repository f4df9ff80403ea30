namespace Common
{
    /// <summary>
    /// Told by MouseEventsHelper when the mouse leaves the element it is attached to.
    /// </summary>
    public interface IMouseLeaveObserver
    {
        void OnMouseLeave();
    }
}
