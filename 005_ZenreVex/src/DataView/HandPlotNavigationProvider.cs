/*
 * Steps back and forth through an in-memory list of already loaded hands by moving a cursor index.
 * The Has methods report whether a move stays inside the list, and NextHand checks this before it
 * advances.
 */
using System;
using System.Collections.Generic;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView
{
    public class HandPlotNavigationProvider : IHandPlotNavigationProvider
    {
        #region Fields

        private readonly List<Hand> _hands;
        private int _currentIndex;

        #endregion

        #region Constructors

        public HandPlotNavigationProvider(List<Hand> hands, int currentIndex)
        {
            // The list is kept by reference, so any later change the caller makes to it is seen
            // here.
            _hands = hands;
            _currentIndex = currentIndex;
        }

        #endregion

        #region Public

        public Hand NextHand()
        {
            if (!HasNextHand())
                throw new InvalidOperationException("No next hand");
            
            _currentIndex++;

            return _hands[_currentIndex];
        }

        public Hand PreviousHand()
        {
            _currentIndex--;

            return _hands[_currentIndex];
        }

        public bool HasNextHand()
        {
            // With three hands at index 1, 2 < 3 gives true; at index 2, 3 < 3 gives false.
            return _currentIndex + 1 < _hands.Count;
        }

        public bool HasPreviousHand()
        {
            return _currentIndex > 0;
        }
        #endregion
    }
}
