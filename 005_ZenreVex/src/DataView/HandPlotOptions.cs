namespace ZenreVex.DataView
{
    /// <summary>
    /// How the hand plot is drawn; HighlightedPlayer null highlights the hero.
    /// </summary>
    public class HandPlotOptions
    {
        public string HighlightedPlayer;
        public bool AmountsInBigBlinds;
        public bool ShowBetSizings = true;
        public bool HideNicknames;
        public bool ShowStats = true;
        public bool IsExpandedView;
    }
}
