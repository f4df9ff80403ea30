using ZenreVex.DataView;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// What a replayer window opens on: the hand (with the player on the preferred seat and the
    /// list it was opened from), how it is shown and where it is opened from.
    /// </summary>
    public class ReplayerViewProps
    {
        public HandViewProps CurrentHand { get; set; }

        public ReplayerViewOptions Options { get; set; } = new ReplayerViewOptions();

        public ReplayerViewContext Context { get; set; } = new ReplayerViewContext();

        public static ReplayerViewPropsBuilder Create(HandViewProps currentHand)
        {
            return new ReplayerViewPropsBuilder(currentHand);
        }
    }
}
