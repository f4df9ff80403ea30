/*
 * Shows whether a relogin is required. A relogin request records its time and turns the flag on,
 * and a connection change turns it off. A periodic check also turns it off once more than 20
 * seconds have passed since the last request.
 */
using ZenreVex.Common;
using System;
using System.Windows.Threading;

namespace ZenreVex.Hud.Indicators
{
    public class PokerMasterReloginRequiredIndicator : global::Common.ObservableObject
    {
        private DateTime? _lastReloginRequiredTime;
        private bool _isActive;

        /// <summary>
        /// Does nothing while inactive or before any request. For example, a request at second 0
        /// that is checked at second 21 turns the flag off.
        /// </summary>
        private void ActiveCheck(object o)
        {
            if (!IsActive || !_lastReloginRequiredTime.HasValue)
                return;

            var dt = DateTime.Now - _lastReloginRequiredTime.Value;
            if (dt.TotalSeconds > 20)
            {
                // Flag changes go through the dispatcher. Each handler checks the current flag
                // first, so repeated calls do not dispatch again.
                DispatcherHelper.Invoke(() => IsActive = false, DispatcherPriority.Normal);
            }
        }

        private void IsConnectedChanged(object o)
        {
            if (IsActive)
                DispatcherHelper.Invoke(() => IsActive = false, DispatcherPriority.Normal);
        }

        private void ReloginRequiredHandler(object o)
        {
            _lastReloginRequiredTime = DateTime.Now;

            if (!IsActive)
                DispatcherHelper.Invoke(() => IsActive = true, DispatcherPriority.Normal);
        }

        public bool IsActive
        {
            get { return _isActive; }
            set
            {
                // Raises PropertyChanged on every set, even when the value is unchanged.
                _isActive = value;
                RaisePropertyChanged("IsActive");
            }
        }
    }
}
