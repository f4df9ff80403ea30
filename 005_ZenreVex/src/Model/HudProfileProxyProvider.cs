/*
 * Caches one PopupProxy per HUD profile id, built from the profile's Popup and rebuilt whenever
 * that HudProfile is saved.
 */
using Common;
using ZenreVex.Common;
using Gurock.SmartInspect;

namespace ZenreVex.Model
{
    public class HudProfileProxyProvider : MultiEntityProxyProvider<HudProfile, PopupProxy>
    {
        public HudProfileProxyProvider()
            : base(new ConverterLambda<HudProfile, PopupProxy>(x => new PopupProxy(x.Popup)))
        {
        }
    }
}
