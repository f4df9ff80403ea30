using System;
using System.Collections.Generic;
using System.Linq;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.Import
{
    /// <summary>
    /// Builds a FiltersGraph: each filter goes under the most specific filter it is a subfilter
    /// of (Filter.IsSubfilter), into its case children when it needs that filter's case, into its
    /// opportunity children otherwise; filters that are no subfilter of any go under the root.
    /// </summary>
    public class FiltersGraphBuilder
    {
        private readonly List<Filter> _filters;

        public FiltersGraphBuilder(IEnumerable<Filter> filters)
        {
            _filters = (filters ?? Enumerable.Empty<Filter>()).Where(x => x != null).Distinct().ToList();
        }

        public FiltersGraph BuildGraph()
        {
            var root = CreateNode(null, null, 0);

            // Subfilter checks read state that PrepareToSubfilterChecking caches on each filter.
            var prepared = new List<Filter>();
            foreach (var filter in _filters)
            {
                try
                {
                    filter.PrepareToSubfilterChecking();
                    prepared.Add(filter);
                }
                catch (Exception e)
                {
                    LogSessions.Import.LogExceptionUnique($"in FiltersGraphBuilder, preparing filter \"{filter.Name}\"", e);
                    AddChild(root, CreateNode(filter, root, 0), false);
                }
            }

            // Broader filters (fewer conditions) first, so they are in place when their
            // subfilters look for a parent.
            foreach (var filter in prepared.OrderBy(GetWeight))
            {
                var parent = root;
                var requiresHitCase = false;
                FiltersGraphNode next;
                do
                {
                    next = null;
                    foreach (var child in parent.ChildNodes)
                    {
                        if (child.Filter != null && IsSubfilter(filter, child.Filter, out var requiresCase))
                        {
                            next = child;
                            requiresHitCase = requiresCase;
                            break;
                        }
                    }

                    if (next != null)
                        parent = next;
                } while (next != null);

                AddChild(parent, CreateNode(filter, parent, 0), parent != root && requiresHitCase);
            }

            return new FiltersGraph(root);
        }

        private static bool IsSubfilter(Filter filter, Filter other, out bool requiresHitCase)
        {
            requiresHitCase = false;
            try
            {
                return filter != other && filter.IsSubfilter(other, out requiresHitCase);
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static int GetWeight(Filter filter)
        {
            return (filter.Streets?.Sum(x => x.ActionRows == null || x.ActionRows.Count == 0 ? 0 : x.ActionRows.Max(r => r.Actions?.Count ?? 0)) ?? 0) * 10
                   + (filter.Streets?.Count ?? 0)
                   + (filter.HandOptions?.Count ?? 0);
        }

        private static FiltersGraphNode CreateNode(Filter filter, FiltersGraphNode parent, int index)
        {
            return new FiltersGraphNode
            {
                Filter = filter,
                FilterCheckProxy = filter != null ? new FilterCheckProxy(filter) : null,
                ParentNode = parent,
                IndexInParentNode = index,
                ChildNodesCase = new List<FiltersGraphNode>(),
                ChildNodesOpp = new List<FiltersGraphNode>()
            };
        }

        private static void AddChild(FiltersGraphNode parent, FiltersGraphNode child, bool isCase)
        {
            var list = isCase ? parent.ChildNodesCase : parent.ChildNodesOpp;
            child.ParentNode = parent;
            child.IndexInParentNode = list.Count;
            list.Add(child);
        }
    }
}
