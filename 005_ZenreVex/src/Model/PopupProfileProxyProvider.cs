/*
 * Caches one PopupProxy per popup profile id, built from its Popup and rebuilt whenever that
 * PopupProfile is saved.
 */
using Common;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    public class PopupProfileProxyProvider : MultiEntityProxyProvider<PopupProfile, PopupProxy>
    {
        public PopupProfileProxyProvider()
            : base(new ConverterLambda<PopupProfile, PopupProxy>(x => new PopupProxy(x.Popup)))
        {
        }
    }
}
