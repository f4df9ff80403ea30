namespace ZenreVex.Model
{
    /// <summary>
    /// A profile holding a popup (HUD and popup profiles).
    /// </summary>
    public interface IHasPopup
    {
        Popup Popup { get; set; }
    }
}
