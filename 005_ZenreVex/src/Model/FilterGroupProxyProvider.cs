/*
 * Caches one FilterGroupProxy per filter group id. The base class rebuilds a proxy when its group
 * is saved, and this class also rebuilds every cached group proxy whose group points to a Filter
 * that was just saved.
 */
using System.Linq;

using Common;

using ZenreVex.Common;
using ZenreVex.Import;

namespace ZenreVex.Model
{
    public class FilterGroupProxyProvider : MultiEntityProxyProvider<FilterGroup, FilterGroupProxy>
    {
        public FilterGroupProxyProvider()
            : base(new ConverterLambda<FilterGroup, FilterGroupProxy>(x => new FilterGroupProxy(x)))
        {
            Workflow.EventAggregator.GetEvent<MultiEntitySaved<Filter>>().Subscribe(UpdateProxies);
        }

        private void UpdateProxies(Filter filter)
        {
            lock (LockObject)
            {
                // Looks up each cached key's group again; a key with no group gives a null
                // FilterId and never matches.
                var proxies = from kv in Proxies where kv.Key.GetEntity<FilterGroup>()?.FilterId == filter.Id select kv;
                foreach (var kv in proxies)
                {
                    kv.Value.Value = Converter.Convert(kv.Key.GetEntity<FilterGroup>());
                }
            }
        }
    }
}
