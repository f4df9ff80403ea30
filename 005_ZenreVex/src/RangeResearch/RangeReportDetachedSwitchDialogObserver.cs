/*
 * Handles a profile choice from the switch dialog: the report popup is reopened detached with that
 * profile, and the choice is persisted.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.DataView;
using ZenreVex.Model;
using ZenreVex.Hud;
using System;
using System.Windows;

namespace ZenreVex.RangeResearch
{
    public class RangeReportDetachedSwitchDialogObserver : ISwitchProfileDialogObserver
    {
        public RangeReportResultViewModel RangeReportResultViewModel;
        public Window PopupWindow;

        public void OnProfileSwitched(GameTypeOption gameType, int profileId)
        {
            int profileId1 = profileId;
            // Null-conditional, so a missing popup window is skipped rather than failing.
            PopupWindow?.Close();

            RangeReportResultViewModel.OpenPopupDetached(
                RangeReportResultViewModel.StatisticsViewContext.Do((Action<StatisticsViewContext>)(x => x.PopupProfile = profileId1.GetEntity<PopupProfile>())));

            // Stored and saved so the choice outlasts this popup.
            ConfigRangeResearch.I.ReportPopupProfileId = profileId1;
            ConfigRangeResearch.I.Save();
        }

        public void OnGameTypeSwitched(GameTypeOption gameType, int profileId)
        {
            // Only profile switches are handled here; a game type switch throws.
            throw new NotSupportedException();
        }

    }
}
