/*
 * Adds a preview and last-profile memory to the popup profile editor. Preview opens the main
 * statistics popup for the repository's most active player. It passes an editor-preview context
 * whose temporary popup profile holds the edited model and the selected profile's Id. Preview is
 * enabled only with a root popup and at least one stored player.
 */
using System;
using System.Linq;
using System.Windows;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.DataView;
using ZenreVex.Database;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using ZenreVex.Replayer;
using ZenreVex.Telemetry;
using Common;
using JetBrains.Annotations;

namespace ZenreVex.PopupHudEditor
{
    public class PopupEditorViewModel : EditorViewModel<PopupProfile>
    {
        [UsedImplicitly]
        public PopupEditorViewModel(PopupProfile popupProfile) : base(popupProfile)
        {
        }

        public override void PreviewExecute()
        {
            PlayerHandsData playerHandsData = PlayersRepository.GetMostActivePlayer();

            // If no most-active player is returned, preview silently does nothing.
            if (playerHandsData != null)
            {
                Popup model = RootPopup.GetModel(RootPopup.Model.CloneByProto());
                
                // The one-time event fires when the model has any non-null, non-base filter;
                // Contains skips the scan once it is recorded.
                if (!Telemetric.TrackedOneTimeEvents.Contains(TeleEvents.CustomFilterShownInEditorPreview) &&
                    model.GetAllFilterContainers().Select(x => x.GetFilter()).NotNull().Any(x => !x.IsBase))
                {
                    Telemetric.TrackEventOnce(TeleEvents.CustomFilterShownInEditorPreview);
                }

                StatisticsPopupService.ShowMainPopup(playerHandsData.Player.Nickname, playerHandsData.Player.Room, null, new StatisticsViewContext
                {
                    IsEditorsPreview = true,
                    PopupProfile = new PopupProfile
                    {
                        Popup = model,
                        Id = Profile.Id
                    }
                }, null, null, true);
            }
        }

        public override bool PreviewCanExecute()
        {
            return RootPopup != null && PlayersRepository.PlayersCount > 0;
        }

        protected override void OnSelectedProfileChanged(PopupProfile obj)
        {
            // Unlike the HUD editor, the base handler runs even for a null profile; only the
            // config update is skipped.
            base.OnSelectedProfileChanged(obj);

            if (obj != null && ConfigPopupHudEditor.I.LastSelectedPopupProfileId != obj.Id)
            {
                ConfigPopupHudEditor.I.LastSelectedPopupProfileId = obj.Id;

                ConfigPopupHudEditor.I.Save();
            }
        }
    }
}
