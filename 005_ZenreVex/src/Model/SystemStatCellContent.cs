/*
 * Protobuf-serialized settings for a system stat cell: color ranges, a dependency id, templatable
 * font options, alignment and an optionally assigned popup, with StacksizeCellContent registered
 * as a subtype under tag 200. FontOptions wraps TemplatableFontOptions, creating it on the first
 * write. GetFiltersToImport lazily yields the ids that an import must bring along: the color range
 * dependency and, when a popup is assigned and not yet imported, the ids found through that popup.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows;
using Common;
using ZenreVex.Common;
using ZenreVex.Model.Interfaces;
using ProtoBuf;

namespace ZenreVex.Model
{
    [ProtoContract]
    [ProtoInclude(200, typeof(StacksizeCellContent))]
    public class SystemStatCellContent : ProtoObject, IPopupAssignable, IHasFontOptions, IHasTemplatableFontOptions, IAlignable, IHasIsDefault, IHasFiltersToImport
    {
        [ProtoMember(1)]
        public List<ColorRange> ColorRanges { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]set; }
        [ProtoMember(2)]
        public int ColorRangesDependancyId { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]set; }
        [ProtoMember(3)]
        public Templatable<FontOptions> TemplatableFontOptions { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]set; }
        [ProtoMember(4, IsRequired = true)]
        public HorizontalAlignment HorizontalAlignment { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]set; }
        [ProtoMember(5, IsRequired = true)]
        public VerticalAlignment VerticalAlignment { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]set; }

        [ProtoMember(6)]
        public int AssignedPopupId { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]set; }
        [ProtoMember(7)]
        public bool IsPopupAssigned { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]set; }

        public FontOptions FontOptions
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Returns null while no templatable has been set.
                return TemplatableFontOptions?.Value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (TemplatableFontOptions != null)
                {
                    TemplatableFontOptions.SetCustomValue(value);
                }
                else
                {
                    var templatable = new Templatable<FontOptions>();
                    // The new templatable is assigned to the property before SetCustomValue, so
                    // the custom value lands on the instance this cell keeps.
                    TemplatableFontOptions = templatable;
                    templatable.SetCustomValue(value);
                }
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual IEnumerable<int> GetFiltersToImport(HashSet<int> importedItemsIds)
        {
            // Because the method is an iterator, this check and the throw run only when
            // enumeration starts, not at the call.
            if (importedItemsIds == null)
            {
                throw new ArgumentNullException(nameof(importedItemsIds));
            }
            // Only positive ids count, so an id of 0 or below adds nothing.
            if (ColorRangesDependancyId > 0)
            {
                yield return ColorRangesDependancyId;
            }
            // Both the flag and a nonzero id are required, and already imported popups are
            // skipped; for example, AssignedPopupId 5 with 5 already in importedItemsIds yields
            // only the dependency id.
            if (IsPopupAssigned && AssignedPopupId != 0 && !importedItemsIds.Contains(AssignedPopupId))
            {
                foreach (var id in FiltersToImportHelper.GetFiltersToImportFromAssignedPopup(AssignedPopupId, importedItemsIds))
                {
                    yield return id;
                }
            }
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual bool IsDefault()
        {
            return false;
        }
    }
}
