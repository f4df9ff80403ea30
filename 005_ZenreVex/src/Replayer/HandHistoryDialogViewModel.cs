/*
 * Edits a hand history string in a dialog and ends it through two events that the host subscribes
 * to. Cancel raises DialogCanceled. OK raises DialogSuccess with a null result when the text is
 * blank, or with the text once it parses as a hand. On a parse failure it shows an error and
 * leaves the dialog open.
 */
using System;
using System.Windows.Input;
using Common;
using Gurock.SmartInspect;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Replayer
{
    public class HandHistoryDialogViewModel : ObservableObject, IDialogViewModel<string>
    {
        public event Action DialogSuccess;
        public event Action DialogCanceled;

        public string DialogResult { get; set; }

        private string handHistory;
        public string HandHistory
        {
            get { return handHistory; }
            set
            {
                handHistory = value;
                RaisePropertyChanged("HandHistory");
            }
        }

        /// <summary>
        /// Each read returns a fresh RelayCommand bound to OnOk.
        /// </summary>
        public ICommand OkCommand { get { return new RelayCommand(OnOk); } }
        public ICommand CancelCommand { get { return new RelayCommand(OnCancel); } }
        
        private void OnOk()
        {
            Hand parsedHand = null;

            try
            {
            	// Blank input ends the dialog as a success with a null result. parsedHand stays
            	// null, so the check below returns before a second success is raised.
            	if (string.IsNullOrWhiteSpace(HandHistory))
            	{
            		DialogResult = null;
            		DialogSuccess();
            	}
            	else
            	{
                    parsedHand = Hand.FromHandHistory(HandHistory);

                    if (parsedHand == null)
                        Workflow.Get<IMessageDialogService>().ShowOkDialog("Parsing error");
            	}
            }
            catch (Exception e)
            {
                ZenreVex.Common.LogSessions.Replayer.LogException("Can't parse handhistory given by user", e);
                Workflow.Get<IMessageDialogService>().ShowOkDialog("Parsing error");
            }

            // A parse failure, whether a null result or an exception, returns here, so the user
            // can correct the text.
            if(parsedHand == null)
                return;

            DialogResult = HandHistory;
            DialogSuccess();
        }

        private void OnCancel()
        {
            DialogCanceled();
        }
    }
}
