using Common;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    /// <summary>
    /// Caches the FilterCheckProxy of each filter, keyed by filter id; a saved filter gets its
    /// proxy rebuilt.
    /// </summary>
    public class FilterCheckProxyProvider : MultiEntityProxyProvider<Filter, FilterCheckProxy>
    {
        public FilterCheckProxyProvider()
            : base(new ConverterLambda<Filter, FilterCheckProxy>(filter => new FilterCheckProxy(filter)))
        {
        }
    }
}
