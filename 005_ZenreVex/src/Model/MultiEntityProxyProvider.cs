/*
 * Builds and caches one proxy per entity id on demand. Each proxy sits inside an ObjectReference,
 * so callers keep the same holder while its Value is replaced. GetProxyReference creates the entry
 * on first request by loading the entity and converting it. The constructor subscribes to
 * MultiEntitySaved, so saving an entity that is already cached swaps in a freshly converted proxy.
 * Every method here reaches the dictionary under LockObject, which subclasses also lock.
 */
using System;
using System.Collections.Generic;
using Common;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    public class MultiEntityProxyProvider<T, TProxy> where T : MultiEntity where TProxy : class
    {
        protected readonly IConverter<T, TProxy> Converter;
        public Dictionary<int, ObjectReference<TProxy>> Proxies;
        protected readonly object LockObject;

        public MultiEntityProxyProvider(IConverter<T, TProxy> converter)
        {
            Proxies = new Dictionary<int, ObjectReference<TProxy>>();
            LockObject = new object();
            Converter = converter;
            Workflow.EventAggregator.GetEvent<MultiEntitySaved<T>>()
                    .Subscribe(UpdateProxies);
        }

        private void UpdateProxies(T entity)
        {
            lock (LockObject)
            {
                ObjectReference<TProxy> objectReference = null;
                // A saved entity that was never requested is ignored; it is built on its first
                // GetProxyReference call.
                if (Proxies.TryGetValue(entity.Id, out objectReference))
                {
                    objectReference.Value = Converter.Convert(entity);
                }
            }
        }

        public TProxy GetProxy(int entityId)
        {
            var proxyReference = GetProxyReference(entityId);
            return proxyReference == null ? null : proxyReference.Value;
        }

        public ObjectReference<TProxy> GetProxyReference(int entityId)
        {
            lock (LockObject)
            {
                ObjectReference<TProxy> result;
                if (Proxies.TryGetValue(entityId, out result))
                {
                    return result;
                }
                else
                {
                    var entity = entityId.GetEntity<T>();
                    // No entity means no cache entry, so a later call looks it up again.
                    if (entity == null) return null;
                    result = new ObjectReference<TProxy>(Converter.Convert(entity));
                    Proxies.Add(entityId, result);
                    return result;
                }
            }
        }

        public void Clear()
        {
            lock (LockObject)
            {
                Proxies.Clear();
            }
        }

    }
}
