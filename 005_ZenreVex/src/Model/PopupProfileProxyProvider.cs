using ZenreVex.Common;

namespace ZenreVex.Model
{
    /// <summary>
    /// Caches PopupProxy objects built from PopupProfile entities, keyed by entity id.
    /// </summary>
    public class PopupProfileProxyProvider : MultiEntityProxyProvider<PopupProfile, PopupProxy>
    {
    }
}
