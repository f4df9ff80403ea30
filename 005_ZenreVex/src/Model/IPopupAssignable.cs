/*
 * Tracks whether a popup is assigned, and which popup id it is.
 */
namespace ZenreVex.Model
{
    public interface IPopupAssignable
    {
        int AssignedPopupId { get; set; }
        bool IsPopupAssigned { get; set; }
    }
}
