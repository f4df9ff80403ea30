/*
 * Generic list of viewed entities. Selected moves the given entity to the end of ViewedEntities.
 */
using System.Collections.Generic;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.FilterEditor
{
    public class ViewedMultiEntitiesProvider<T>
    {
        public List<T> ViewedEntities;

        private void Selected(T obj)
        {
            ViewedEntities.RemoveIfExists(obj);
            ViewedEntities.Add(obj);            
        }
    }
}
