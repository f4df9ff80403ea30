using ZenreVex.Model;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// How a replayer window is shown.
    /// </summary>
    public class ReplayerViewOptions
    {
        /// <summary>
        /// Playback starts once the window is loaded.
        /// </summary>
        public bool AutoPlay { get; set; }

        /// <summary>
        /// A HUD is put over the replayer's seats.
        /// </summary>
        public bool ShowHud { get; set; }

        /// <summary>
        /// The HUD profile of that HUD; null takes the profile of each hand's game type.
        /// </summary>
        public HudProfile HudProfile { get; set; }

        /// <summary>
        /// The small replayer; its width is remembered apart from the full one.
        /// </summary>
        public bool IsMini { get; set; }
    }
}
