namespace ZenreVex.Replayer
{
    /// <summary>
    /// Where a replayer window is opened from.
    /// </summary>
    public class ReplayerViewContext
    {
        /// <summary>
        /// Opened by the HUD editor to preview the profile being edited.
        /// </summary>
        public bool IsEditorsPreview { get; set; }
    }
}
