/*
 * Opens a replayer window for the given props. It can place the window at a start point and hooks
 * optional actions to the window's Loaded event. Those actions start auto-play and attach a HUD
 * controller. All handlers are added before Show, so they run once the window loads.
 */
using Common;
using ZenreVex.ParseAndProcess;
using System.Linq;
using ZenreVex.Hud;

namespace ZenreVex.Replayer
{
    public class ReplayerService
    {
        public static ReplayerWindow ShowReplayer(ReplayerViewProps props, System.Windows.Point? startPoint = null)
        {
            ReplayerWindow wnd;
            // Kept in a local so the HUD handler can use the view model without casting
            // DataContext.
            ReplayerViewModel replayerViewModel = null;
            wnd = new ReplayerWindow(true)
            {
                DataContext = replayerViewModel = new ReplayerViewModel(props)
            };

            if(startPoint != null)
            {
                wnd.Left = startPoint.Value.X;
                wnd.Top = startPoint.Value.Y;
            }

            if(props.Options.AutoPlay)
            {
                // Playback is deferred to Loaded so it starts only after the window has loaded.
                wnd.Loaded += (s, e) =>
                {
                    var viewModel = wnd.DataContext.Cast<ReplayerViewModel>();
                    viewModel.Navigation.OnPlay();
                };
            }

            if(props.Options.ShowHud)
            {
                wnd.Loaded += (s, e) => 
                {
                    // Built on Loaded, when the window's native handle obtained through
                    // WindowInteropHelper exists. The HUD is then told the current hand and
                    // focused player.
                    wnd.HudController = new ReplayerHudController(new System.Windows.Interop.WindowInteropHelper(wnd).Handle, replayerViewModel, props.Options.HudProfile) {IsEditorsPreview = props.Context.IsEditorsPreview};
                    wnd.HudController.OnHandStarted(props.CurrentHand.Hand, props.CurrentHand.PlayerInFocus);
                };
            }

            wnd.Show();

            return wnd;
        }
    }
}
