using System;
using System.Collections.Generic;
using System.Windows;
using ZenreVex.Common;
using ZenreVex.Model.Interfaces;
using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// A stats table cell showing the value of one stat: a filter or an expression stat, held by
    /// the subtype StatCellContent&lt;T&gt;. Those generic subtypes are registered with protobuf at
    /// run time by ModelModule.LoadProtoMetadata.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class StatCellContent : ProtoObject, IMultiEntityContainer, IPopupAssignable, IHasFontOptions, IHasTemplatableFontOptions, IAlignable, IHasFiltersToImport
    {
        [ProtoMember(1)]
        public int EntityId { get; set; }

        [ProtoMember(2)]
        public Templatable<FontOptions> TemplatableFontOptions { get; set; }

        [ProtoMember(3, IsRequired = true)]
        public HorizontalAlignment HorizontalAlignment { get; set; }

        [ProtoMember(4, IsRequired = true)]
        public VerticalAlignment VerticalAlignment { get; set; }

        [ProtoMember(5)]
        public List<ColorRange> ColorRanges { get; set; }

        /// <summary>
        /// Id of the filter whose value picks the colour from ColorRanges; 0 means the cell's own
        /// value does.
        /// </summary>
        [ProtoMember(6)]
        public int ColorRangesDependancyId { get; set; }

        [ProtoMember(7)]
        public int AssignedPopupId { get; set; }

        [ProtoMember(8)]
        public bool IsPopupAssigned { get; set; }

        /// <summary>
        /// When set, the vs-hero value is not shown beside the value in hero scopes.
        /// </summary>
        [ProtoMember(9)]
        public bool DoNotShowVsHeroStatInScopes { get; set; }

        /// <summary>
        /// When set, the value is never replaced by the vs-hero value.
        /// </summary>
        [ProtoMember(10)]
        public bool DoNotSubstituteByVsHeroStat { get; set; }

        public FontOptions FontOptions
        {
            get { return TemplatableFontOptions?.Value; }
            set
            {
                if (TemplatableFontOptions == null)
                    TemplatableFontOptions = new Templatable<FontOptions>();

                TemplatableFontOptions.SetCustomValue(value);
            }
        }

        /// <summary>
        /// Takes the font options of the content this cell replaces; null keeps the current ones.
        /// </summary>
        public StatCellContent WithFontOptions(Templatable<FontOptions> intialNonTemplatedFontOptions)
        {
            if (intialNonTemplatedFontOptions != null)
                TemplatableFontOptions = intialNonTemplatedFontOptions;

            return this;
        }

        public StatCellContent Aligned(HorizontalAlignment horizontalAlignment, VerticalAlignment verticalAlignment)
        {
            HorizontalAlignment = horizontalAlignment;
            VerticalAlignment = verticalAlignment;
            return this;
        }

        /// <summary>
        /// Filters of the colour dependency and of the assigned popup; subtypes add the stat's own.
        /// </summary>
        public virtual IEnumerable<int> GetFiltersToImport(HashSet<int> importedItemsIds)
        {
            if (ColorRangesDependancyId > 0)
                yield return ColorRangesDependancyId;

            if (IsPopupAssigned && AssignedPopupId != 0 && !importedItemsIds.Contains(AssignedPopupId))
            {
                foreach (var id in FiltersToImportHelper.GetFiltersToImportFromAssignedPopup(AssignedPopupId, importedItemsIds))
                    yield return id;
            }
        }
    }
}
