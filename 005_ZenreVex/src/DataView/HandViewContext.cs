using ZenreVex.DataView.HandList;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Where a hand row comes from: the list it belongs to, how its focused player is found and
    /// the filter it was selected by.
    /// </summary>
    public class HandViewContext
    {
        public IFocusedPlayerProvider IFocusedPlayerProvider { get; set; }

        public IReplayerHandListProvider ReplayerHandListProvider { get; set; }

        /// <summary>
        /// Id of the filter the hand was selected by; 0 for none.
        /// </summary>
        public int FilterId { get; set; }

        /// <summary>
        /// Filter not stored in the repository (range research), used when FilterId finds none.
        /// </summary>
        public Filter CustomFilter { get; set; }

        /// <summary>
        /// When set, a hand with no focused player is shown for the first player its filter hits.
        /// </summary>
        public bool DetectPlayerBasedOnFilter { get; set; }

        /// <summary>
        /// The list is the marked hands list, which holds the hands themselves.
        /// </summary>
        public bool IsMarkedHandsList { get; set; }
    }
}
