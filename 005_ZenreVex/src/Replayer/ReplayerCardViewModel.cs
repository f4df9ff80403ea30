/*
 * Holds display state for one card in the replayer: a bounding rectangle, a hidden flag and the
 * Poker.Card shown.
 */
using System.Windows;
using Common;

namespace ZenreVex.Replayer
{
    public class ReplayerCardViewModel : ObservableObject
    {
        private Rect _bounds;

        public Rect Bounds
        {
            get { return _bounds; }
            // Setters here only store the value and raise no property-change event themselves.
            set { _bounds = value; }
        }

        private bool _isHidden;

        public bool IsHidden
        {
            get { return _isHidden; }
            set { _isHidden = value; }
        }

        private Poker.Card _card;

        public Poker.Card Card
        {
            get { return _card; }
            set { _card = value; }
        }

        #region Constructor
        
        public ReplayerCardViewModel() : base() {}
        
        #endregion
    }
}
