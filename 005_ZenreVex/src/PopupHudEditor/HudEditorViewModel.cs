/*
 * Adds a preview and last-profile memory to the HUD profile editor. Preview picks a hand, builds a
 * popup model from the edited root popup and opens the replayer in editor-preview mode. The
 * replayer gets a temporary HUD profile holding that model and the selected profile's Id. The
 * selected profile's Id is saved to the editor config only when it changes.
 */
using ZenreVex.Model;
using System;
using System.Linq;
using System.Windows;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.DataView;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using ZenreVex.Replayer;
using ZenreVex.Telemetry;
using Common;

namespace ZenreVex.PopupHudEditor
{
    public class HudEditorViewModel : EditorViewModel<HudProfile>
    {
        private bool _nowExecutingPreview;
        
        public override bool PreviewCanExecute()
        {
            return RootPopup != null && !_nowExecutingPreview;
        }

        public override void PreviewExecute()
        {
            LogSessions.UserActions.LogMessage("User pressed PREVIEW in hud editor");

            Hand hand = null;
            
            // A hand history text saved in the editor config takes priority; if it is blank or
            // parsing yields null, the database is used instead.
            if (!string.IsNullOrWhiteSpace(ConfigPopupHudEditor.I.PreviewedHandHistory))
            {
                hand = Hand.FromHandHistory(ConfigPopupHudEditor.I.PreviewedHandHistory, null, null, null);
            }
            
            if (hand == null)
            {
                // Prefers the first stored hand with a showdown, falling back to the first stored
                // hand of any kind.
                hand = DatabaseService.GetHandsWithIdGreaterThan(0).CatchExceptions().FirstOrDefault(x => x.HasShowDown) ??
                       DatabaseService.GetHandsWithIdGreaterThan(0).CatchExceptions().FirstOrDefault();
            }

            // With no configured or stored hand, preview does nothing and shows no message.
            if (hand == null)
            {
                return;
            }

            // Only model building, telemetry and opening the replayer are guarded; their failures
            // are logged and swallowed.
            try
            {
                Popup model = RootPopup.GetModel(RootPopup.Model.CloneByProto());
                    
                if (!Telemetric.TrackedOneTimeEvents.Contains(TeleEvents.CustomFilterShownInEditorPreview) &&
                    model.GetAllFilterContainers().Select(x => x.GetFilter()).NotNull().Any(x => !x.IsBase))
                {
                    Telemetric.TrackEventOnce(TeleEvents.CustomFilterShownInEditorPreview);
                }

                ReplayerViewPropsBuilder viewProps = ReplayerViewProps.Create(new HandViewProps { Hand = hand });

                ReplayerViewProps props = viewProps
                    .HudProfile(new HudProfile
                    {
                        Popup = model,
                        Id = Profile.Id
                    })
                    .EditorsPreview(true)
                    .Build();

                ReplayerService.ShowReplayer(props);
            }
            catch (Exception ex)
            {
                LogSessions.Editor.LogExceptionUnique("in HudEditor.PreviewExecute", ex);
            }
        }

        protected override void OnSelectedProfileChanged(HudProfile obj)
        {
            // A null selection is ignored entirely, including the base handler.
            if (obj != null)
            {
                base.OnSelectedProfileChanged(obj);

                if (ConfigPopupHudEditor.I.LastSelectedHudProfileId != obj.Id)
                {
                    ConfigPopupHudEditor.I.LastSelectedHudProfileId = obj.Id;

                    ConfigPopupHudEditor.I.Save();
                }
            }
        }
    }
}
