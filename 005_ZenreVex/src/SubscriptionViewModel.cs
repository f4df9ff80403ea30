/*
 * Presents subscription and trial state for binding. The constructor builds the commands and
 * decodes the licence and trial answers held by LicenseProvider. RefreshProperties turns those
 * answers into flags, day counts and limit labels, and each setter raises a change notification.
 * The three commands open server-supplied URLs through explorer, and their can-execute checks read
 * the flags that RefreshProperties set.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using ClientServerCommon;
using Common;
using Gurock.SmartInspect;
using ZenreVex.Common;

namespace ZenreVex
{
    public class SubscriptionViewModel : ObservableObject
    {
        private int _daysSubscriptionLeft;
        private int _daysTrialLeft;
        private bool _isTrialActive;
        private bool _isTrialExpired;
        private bool _isSubscriptionActive;
        private bool _isSubscriptionExpired;
        private bool _IsSubscriptionPurchasedOnce;
        private string _nlMaxLimitString;
        private string _limMaxLimitString;
        private string _tourneyMaxLimitString;
        private bool _isAllLimitsAvailable;
        private bool _isSubscriptionEmpty;

        /// <summary>
        /// Filled from the licence answers the server sent at start (LicenseProvider). Without an
        /// answer there is no subscription and no trial, so only the entry-level limits show.
        /// </summary>
        public SubscriptionViewModel()
        {
            InitCommands();
            // An active trial becomes an end date of now plus its days left; a missing answer or
            // an inactive trial gives DateTime.MinValue, which RefreshProperties reads as a trial
            // that is not running.
            TrialInfo trialInfo = LicenseProvider.TrialInfoAnswer?.TrialInfo(LicenseProvider.Decryptor);
            RefreshProperties(LicenseProvider.LicenseInfoAnswer?.SubscriptionInfo(LicenseProvider.Decryptor),
                trialInfo != null && trialInfo.IsActive ? DateTime.Now.AddDays(trialInfo.DaysLeft) : DateTime.MinValue);
        }

        public int DaysSubscriptionLeft
        {
            get { return _daysSubscriptionLeft; }
            set
            {
                _daysSubscriptionLeft = value;
                RaisePropertyChanged("DaysSubscriptionLeft");
            }
        }

        public int DaysTrialLeft
        {
            get { return _daysTrialLeft; }
            set
            {
                _daysTrialLeft = value;
                RaisePropertyChanged("DaysTrialLeft");
            }
        }


        public bool IsTrialActive
        {
            get { return _isTrialActive; }
            set
            {
                _isTrialActive = value;
                RaisePropertyChanged("IsTrialActive");
            }
        }

        public bool IsTrialExpired
        {
            get { return _isTrialExpired; }
            set
            {
                _isTrialExpired = value;
                RaisePropertyChanged("IsTrialExpired");
            }
        }
        
        public bool IsSubscriptionActive
        {
            get { return _isSubscriptionActive; }
            set
            {
                _isSubscriptionActive = value;
                RaisePropertyChanged("IsSubscriptionActive");
            }
        }

        public bool IsSubscriptionExpired
        {
            get { return _isSubscriptionExpired; }
            set
            {
                _isSubscriptionExpired = value;
                RaisePropertyChanged("IsSubscriptionExpired");
            }
        }

        public bool IsSubscriptionPurchasedOnce
        {
            get { return _IsSubscriptionPurchasedOnce; }
            set
            {
                _IsSubscriptionPurchasedOnce = value;
                RaisePropertyChanged("IsSubscriptionPurchasedOnce");
            }
        }

        public string NLMaxLimitString
        {
            get { return _nlMaxLimitString; }
            set
            {
                _nlMaxLimitString = value;
                RaisePropertyChanged("NLMaxLimitString");
            }
        }

        public string LimMaxLimitString
        {
            get { return _limMaxLimitString; }
            set
            {
                _limMaxLimitString = value;
                RaisePropertyChanged("LimMaxLimitString");
            }
        }
        public string TourneyMaxLimitString
        {
            get { return _tourneyMaxLimitString; }
            set
            {
                _tourneyMaxLimitString = value;
                RaisePropertyChanged("TourneyMaxLimitString");
            }
        }

        public bool IsAllLimitsAvailable
        {
            get { return _isAllLimitsAvailable; }
            set
            {
                _isAllLimitsAvailable = value;
                RaisePropertyChanged("IsAllLimitsAvailable");
            }
        }

        public bool IsSubscriptionEmpty
        {
            get { return _isSubscriptionEmpty; }
            set
            {
                _isSubscriptionEmpty = value;
                RaisePropertyChanged("IsSubscriptionEmpty");
            }
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        void RefreshProperties(SubscriptionInfo info, DateTime trialEnds)
        {
            // IsEmpty is only reported here and plays no part in choosing the limits below.
            IsSubscriptionEmpty = info != null && info.IsEmpty;
            // Active means the end date has not passed; a null info makes both this and Expired
            // false, which is the never-purchased case.
            IsSubscriptionActive = info != null && info.DateEnds >= DateTime.Now;
            IsSubscriptionExpired = !IsSubscriptionActive && info != null && info.DateEnds < DateTime.Now;
            IsSubscriptionPurchasedOnce = IsSubscriptionActive || IsSubscriptionExpired;
            // The +1 counts the current partial day: 2.3 days left truncates to 2 and shows 3, and
            // 0.2 days shows 1.
            DaysSubscriptionLeft = IsSubscriptionActive ? (int)(info.DateEnds - DateTime.Now).TotalDays + 1 : 0;
            // MinValue from the constructor always gives false here, so IsTrialExpired is true
            // whenever no trial is running, even if none was ever granted.
            IsTrialActive = trialEnds >= DateTime.Now;
            IsTrialExpired = !IsTrialActive;
            // Since trialEnds was built as now plus DaysLeft a moment earlier, the difference is
            // just under DaysLeft and truncates to DaysLeft - 1. The +1 restores it, so 5 days
            // left shows 5.
            DaysTrialLeft = IsTrialActive ? (int)(trialEnds - DateTime.Now).TotalDays + 1 : 0;

            // With no subscription at all, an active trial unlocks every limit; otherwise the
            // fixed entry-level labels apply.
            if (!IsSubscriptionActive && !IsSubscriptionExpired)
            {
                if (IsTrialActive)
                {
                    IsAllLimitsAvailable = true;
                    // Returning here leaves the three limit strings unset.
                    return;
                }
                NLMaxLimitString = "NL25";
                LimMaxLimitString = "Lim 1/2";
                TourneyMaxLimitString = "9$ tournaments";
                return;
            }

            // Reached for active and expired subscriptions alike, so an expired plan still shows
            // its last limits; int.MaxValue is treated as every limit being available.
            if (info.NlCashMaxBb == int.MaxValue)
            {
                IsAllLimitsAvailable = true;
                return;
            }
            NLMaxLimitString = "NL" + info.NlCashMaxBb;
            // Worked example: LimCashMaxBb 100 gives 100*2/200 = 1 and 100*2/100 = 2, so the label
            // reads Lim 1/2; a value of 50 gives Lim 0.5/1.
            LimMaxLimitString = String.Format("Lim {0}/{1}", Math.Round(info.LimCashMaxBb * 2D / 200D, 2),
                Math.Round(info.LimCashMaxBb * 2D / 100D, 2));
            // MaxBuyinInCents 900 becomes 9, giving 9$ tournaments.
            TourneyMaxLimitString = String.Format("{0}$ tournaments", Math.Round(info.MaxBuyinInCents / 100D, 2));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void InitCommands()
        {
            // ChangePlan needs a running subscription, AddDays any purchased one, and Purchase
            // only a user who never bought one.
            ChangePlanCommand = new RelayCommand(ChangePlanExecute, () => IsSubscriptionActive);
            AddDaysCommand = new RelayCommand(AddDaysExecute, () => IsSubscriptionActive || IsSubscriptionExpired);
            PurchaseCommand = new RelayCommand(PurchaseExecute, () => !IsSubscriptionPurchasedOnce);
        }
        


        public ICommand ChangePlanCommand { get; set; }


        public ICommand AddDaysCommand { get; set; }


        public ICommand PurchaseCommand { get; set; }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ChangePlanExecute()
        {
            try
            {
                // The URL comes from the licence answer; any exception, such as a failed
                // Process.Start, is logged as a warning rather than thrown to the UI.
                Process.Start("explorer.exe", LicenseProvider.LicenseInfoAnswer.ChangeSubscriptionPlanUrl);
            }
            catch (Exception ex)
            {
                LogSessions.Main.LogExceptionUnique("in SubscriptionViewModel", ex, null, Level.Warning);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddDaysExecute()
        {
            try
            {
                // Same pattern as ChangePlanExecute, with the extend URL.
                Process.Start("explorer.exe", LicenseProvider.LicenseInfoAnswer.ExtendSubscriptionUrl);
            }
            catch (Exception ex)
            {
                LogSessions.Main.LogExceptionUnique("in SubscriptionViewModel", ex, null, Level.Warning);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PurchaseExecute()
        {
            try
            {
                // The purchase URL comes from the trial answer, unlike the other two commands,
                // which read the licence answer.
                Process.Start("explorer.exe", LicenseProvider.TrialInfoAnswer.PurchaseUrl);
            }
            catch (Exception ex)
            {
                LogSessions.Main.LogExceptionUnique("in SubscriptionViewModel", ex, null, Level.Warning);
            }
        }
    }
}
