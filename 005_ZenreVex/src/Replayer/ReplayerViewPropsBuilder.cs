using ZenreVex.DataView;
using ZenreVex.Model;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// Builds ReplayerViewProps step by step: ReplayerViewProps.Create(hand).HudProfile(p).Build().
    /// </summary>
    public class ReplayerViewPropsBuilder
    {
        private readonly ReplayerViewProps _props;

        public ReplayerViewPropsBuilder(HandViewProps currentHand)
        {
            _props = new ReplayerViewProps { CurrentHand = currentHand };
        }

        /// <summary>
        /// Shows a HUD of the given profile over the replayer; null shows none.
        /// </summary>
        public ReplayerViewPropsBuilder HudProfile(HudProfile hudProfile)
        {
            _props.Options.HudProfile = hudProfile;
            _props.Options.ShowHud = hudProfile != null;
            return this;
        }

        public ReplayerViewPropsBuilder EditorsPreview(bool isEditorsPreview)
        {
            _props.Context.IsEditorsPreview = isEditorsPreview;
            return this;
        }

        public ReplayerViewProps Build()
        {
            return _props;
        }
    }
}
