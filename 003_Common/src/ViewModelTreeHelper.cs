/*
 * Walks a view model's chain of Parent links, which continues only through objects implementing
 * IHasParent; the first ancestor without it is still examined but ends the walk. The helpers find
 * the nearest or the topmost ancestor of a type, list all ancestors, or test that expandable
 * ancestors are expanded.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Common
{
    public static class ViewModelTreeHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T FindParentIncludingGiven<T>(this ViewModelBase vm)
        {
            // Unlike FindParent, the starting view model itself can be the result.
            if (vm is T)
            {
                return ((T)(object)vm);
            }

            return vm.FindParent<T>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T FindParent<T>(this ViewModelBase vm)
        {
            object viewModel = vm.Parent;

            while (viewModel != null && !(viewModel is T))
            {
                if (viewModel is IHasParent)
                {
                    viewModel = ((IHasParent)viewModel).Parent;
                }
                else
                {
                    viewModel = null;
                }
            }

            // When no ancestor matches, viewModel is null, so a reference type T gets null.
            return (T)viewModel;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<object> GetAllParents(this IHasParent vm)
        {
            var viewModel = vm.Parent;

            while (viewModel != null)
            {
                // The walk is lazy, reading ancestors as the caller enumerates, and an ancestor
                // without IHasParent is yielded before the walk stops.
                yield return viewModel;
                if (viewModel is IHasParent)
                {
                    viewModel = ((IHasParent)viewModel).Parent;
                }
                else
                {
                    viewModel = null;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsAllParentsExpanded(IHasParent item)
        {
            foreach (var parent in item.GetAllParents())
            {
                if (parent is IExpandable)
                {
                    if (!((IExpandable)parent).IsExpanded)
                    {
                        return false;
                    }
                }
                else
                {
                    // The first ancestor that is not IExpandable ends the check as true. Example:
                    // item, then expanded A, then plain B, then collapsed C gives true.
                    return true;
                }
            }

            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T FindRootParent<T>(this ViewModelBase vm)
        {
            object viewModel = vm.Parent;

            T rootParent = default(T);

            if (viewModel is T)
            {
                rootParent = (T)viewModel;
            }
            else if (vm is T)
            {
                rootParent = (T)(object)vm;
            }

            // The loop keeps climbing after a match and overwrites, so the highest T wins.
            // Example: vm (T), P (T), Q, R (T), each linked through IHasParent, returns R; with
            // only vm matching, vm is returned.
            while (viewModel != null)
            {
                if (viewModel is IHasParent)
                {
                    viewModel = ((IHasParent)viewModel).Parent;
                    if (viewModel is T)
                    {
                        rootParent = (T)viewModel;
                    }
                }
                else
                {
                    viewModel = null;
                }
            }

            return rootParent;
        }
    }
}
