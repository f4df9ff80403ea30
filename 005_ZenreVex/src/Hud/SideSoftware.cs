/*
 * Names side programs and dynamic-message senders. Values are implicit and start at zero, so
 * StarsHelper is 0, Pt is 12 and PartyPoker is 23, and inserting a member shifts every value after
 * it.
 */
using ZenreVex.Common;

namespace ZenreVex.Hud
{
    public enum SideSoftware
    {
        StarsHelper,

        PartyCaption,

        IPokerTools,

        PacificCaption,

        PacificCaption2,

        FullTiltCaption,

        SessionLord,

        StarsCaption,

        WPNTools,

        MPNTools,

        TableOptimizer,

        TableTamer,

        // Senders of the dynamic messages the main window receives (004 MainWindow.WndProc).
        Pt,

        PtClose,

        PtSnap1,

        PtSnap2,

        Scalable,

        Winamax,

        WinamaxZoom,

        Holdem,

        GgBall,

        Unibet,

        TruePoker,

        PartyPoker
    }
}
