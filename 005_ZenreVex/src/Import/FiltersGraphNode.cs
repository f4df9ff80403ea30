/*
 * Keeps a tree of filters where each node has two child lists, "case" and "opp", plus a link back
 * to its parent. The root node may have no Filter. Searches run depth-first and visit a node
 * before its children, case children before opp children. FindNode returns the first node that
 * matches, and AllChildNodes lazily yields every descendant in that same order. Contains and Print
 * walk the same structure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using ZenreVex.Model;
using JetBrains.Annotations;

namespace ZenreVex.Import
{
	public class FiltersGraphNode
	{
		[CanBeNull]
		public Filter Filter;
		[CanBeNull]
		public FilterCheckProxy FilterCheckProxy;
		[CanBeNull]
		public FiltersGraphNode ParentNode;
		public int IndexInParentNode;
		[NotNull, ItemNotNull]
		public List<FiltersGraphNode> ChildNodesCase;
		[NotNull, ItemNotNull]
		public List<FiltersGraphNode> ChildNodesOpp;
		[NotNull]
		[ItemNotNull]
		public IEnumerable<FiltersGraphNode> ChildNodes
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => ChildNodesCase.Union(ChildNodesOpp);
		}
		public bool HasChildNodesCase
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => ChildNodesCase.Count > 0;
		}
		public bool HasChildNodesOpp
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => ChildNodesOpp.Count > 0;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool IsNodeFor(Filter filter)
		{
			return Filter == filter;
		}

		/// <summary>
		/// Returns false when Filter is not set, as on the root.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool IsNodeFor(string filterName)
		{
			return Filter != null && Filter.Name == filterName;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[CanBeNull]
		public FiltersGraphNode FindNode(Filter filter)
		{
			return FindNode(x => x.IsNodeFor(filter));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[CanBeNull]
		public FiltersGraphNode FindNode(string filterName)
		{
			return FindNode(x => x.IsNodeFor(filterName));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[CanBeNull]
		public FiltersGraphNode FindNode(Func<FiltersGraphNode, bool> predicate)
		{
			// The node itself is tested first, so a match on this node wins over any match further
			// down the tree.
			if (predicate(this))
				return this;

			foreach (var childNode in ChildNodes)
			{
				var result = childNode.FindNode(predicate);
				// The first match found in a subtree stops the search, and later siblings are
				// never visited.
				if (result != null)
					return result;
			}

			return null;
		}

		public IEnumerable<FiltersGraphNode> AllChildNodes
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				foreach (var item in ChildNodes)
				{
					yield return item;

					// Each level of depth adds a nested iterator, so an item at depth d passes
					// through d yield levels before it reaches the caller.
					foreach (var subitem in item.AllChildNodes)
						yield return subitem;
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool Contains(FiltersGraphNode node)
		{
			// Only descendants are searched, so a node does not contain itself. A miss enumerates
			// the whole subtree.
			return AllChildNodes.Contains(node);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Print(System.Text.StringBuilder sb, string prefix, bool? isCase)
		{
			// isCase is null only on the first call. That branch uses ?. so a root without a
			// filter prints as " -> 2, 1" when it has two case children and one opp child. Child
			// nodes are expected to have a Filter set.
			if (isCase != null)
				sb.AppendLine($"{prefix}{(isCase.Value ? "[case]" : "[opp]")} {Filter.Name} -> {ChildNodesCase.Count}, {ChildNodesOpp.Count}");
			else
				sb.AppendLine(prefix + Filter?.Name + $" -> {ChildNodesCase.Count}, {ChildNodesOpp.Count}");

			foreach (var childNodesCase in ChildNodesCase)
				childNodesCase.Print(sb, "\t" + prefix, true);

			foreach (var childNodesOpp in ChildNodesOpp)
				childNodesOpp.Print(sb, "\t" + prefix, false);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string ToString()
		{
			// Returns null for a node with no filter.
			return Filter?.Name;
		}
	}
}
