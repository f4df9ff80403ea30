using ZenreVex.Config;

namespace ZenreVex.DataView
{
    /// <summary>
    /// How a hand row is drawn.
    /// </summary>
    public class HandViewOptions
    {
        public bool DisplayDatePlayed { get; set; } = true;

        /// <summary>
        /// Adds the button opening the hand plot.
        /// </summary>
        public bool AssignReplayer { get; set; } = true;

        /// <summary>
        /// Look of the row; null takes ConfigHandView.I.
        /// </summary>
        public ConfigHandView Config { get; set; }
    }
}
