using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using ZenreVex.Common;
using ZenreVex.Model.Interfaces;
using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// One item placed on a stat page: a stats table, a preflop diagram, a hands or notes
    /// container or an inner popup (Content), at Bounds, shown only when DisplayOptions hit.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class StatPageItem : ProtoObject, IHasFiltersToImport, IHasDisplayFilters, IHasRequiredStatsToImport
    {
        /// <summary>
        /// Identifies the item within its page, e.g. for HUD deltas and the preflop charts cache.
        /// </summary>
        [ProtoMember(1)]
        public Guid IdInPage = Guid.NewGuid();

        [ProtoMember(2)]
        public ProtoObject Content;

        [ProtoMember(3)]
        public DisplayOptions DisplayOptions;

        [ProtoMember(4)]
        public BorderOptions Border;

        /// <summary>
        /// Bounds are stored as four numbers; a NaN width or height means the item sizes to its
        /// content.
        /// </summary>
        [ProtoMember(5)]
        public double X;

        [ProtoMember(6)]
        public double Y;

        [ProtoMember(7)]
        public double Width;

        [ProtoMember(8)]
        public double Height;

        [ProtoMember(9)]
        public bool IsDisplayOptionsHidden;

        public Rect Bounds
        {
            get { return new Rect(X, Y, Width, Height); }
            set
            {
                X = value.X;
                Y = value.Y;
                Width = value.Width;
                Height = value.Height;
            }
        }

        /// <summary>
        /// Id of the filter the content is built on; null when it holds none.
        /// </summary>
        public int? ContentFilterId => (Content as IFilterContainer)?.FilterId;

        /// <summary>
        /// Only a stats table that asks for it is shown on the hero's seat.
        /// </summary>
        public bool ShowOnHero()
        {
            return (Content as StatsTable)?.ShowOnHero == true;
        }

        public bool ShouldBeShownIfStatisticsProhibited => (Content as StatsTable)?.HasCellToShowIfStatisticsProhibited == true;

        public DisplayOptions GetOrCreateDisplayOptions()
        {
            if (DisplayOptions == null)
                DisplayOptions = new DisplayOptions();

            return DisplayOptions;
        }

        public IEnumerable<int> GetFiltersToImport(HashSet<int> importedItemsIds)
        {
            var fromOptions = DisplayOptions?.GetFiltersToImport(importedItemsIds) ?? Enumerable.Empty<int>();
            var fromContent = (Content as IHasFiltersToImport)?.GetFiltersToImport(importedItemsIds) ?? Enumerable.Empty<int>();

            return fromOptions.Concat(fromContent);
        }

        public IEnumerable<int> GetDisplayFiltersIds()
        {
            var fromOptions = DisplayOptions?.GetDisplayFiltersIds() ?? Enumerable.Empty<int>();
            var fromContent = (Content as IHasDisplayFilters)?.GetDisplayFiltersIds() ?? Enumerable.Empty<int>();

            return fromOptions.Concat(fromContent);
        }

        public IEnumerable<RequiredStats> GetRequiredStatsToImport()
        {
            return (Content as IHasRequiredStatsToImport)?.GetRequiredStatsToImport() ?? Enumerable.Empty<RequiredStats>();
        }

        public override string ToString()
        {
            return "StatPageItem {" + Content + "}";
        }
    }
}
