/*
 * Navigates a list of hand ids and loads each hand through IHandsProvider only when the cursor
 * lands on its id, so full hands are not loaded up front. Both move methods check the bounds first
 * and throw InvalidOperationException at either end. The cursor changes before the load.
 */
using System;
using System.Collections.Generic;
using ZenreVex.Common;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView
{
    public class HandPlotNavigationProviderLazy : IHandPlotNavigationProvider
    {
        #region Fields

        private int _currentIndex;
        private readonly IHandsProvider _handsProvider;
        private readonly List<int> _handsIds;

        #endregion

        #region Constructors

        public HandPlotNavigationProviderLazy(List<int> handsIds, int currentIndex, IHandsProvider handsProvider)
        {
            if(handsProvider == null)
                throw new ArgumentNullException("handsProvider");

            _handsIds = handsIds ?? throw new ArgumentNullException("handsIds");

            // This rejects an index at or past the end. With Count 3 the indexes 0 to 2 pass, and
            // an empty id list rejects 0.
            if (currentIndex >= _handsIds.Count)
                throw new InvalidOperationException($"CurrentIndex = {currentIndex} can't exceed handsIds (Count = {handsIds.Count}) length.");

            _currentIndex = currentIndex;
            _handsProvider = handsProvider;
        }

        #endregion

        #region Public

        public Hand NextHand()
        {
            if (!HasNextHand())
                throw new InvalidOperationException("No next hand");

            _currentIndex++;

            // The cursor has already advanced, so the id at the new position is the one resolved.
            // If GetHand throws, the cursor stays moved.
            return _handsProvider.GetHand(_handsIds[_currentIndex]);
        }

        public Hand PreviousHand()
        {
            if (!HasPreviousHand())
                throw new InvalidOperationException("No previous hand");

            _currentIndex--;

            return _handsProvider.GetHand(_handsIds[_currentIndex]);
        }

        public bool HasNextHand()
        {
            // With ids [7, 9] at index 0, 1 < 2, so a next hand exists.
            return _currentIndex + 1 < _handsIds.Count;
        }

        public bool HasPreviousHand()
        {
            return _currentIndex > 0;
        }

        #endregion
    }
}
