using System;
using System.Collections.Generic;
using System.Windows;
using ZenreVex.Common;
using ZenreVex.Model.Interfaces;
using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// A stats table cell holding plain text (a caption), optionally coloured by the value of the
    /// filter ColorRangesDependancyId and linked to a popup.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class TextCellContent : ProtoObject, IPopupAssignable, IHasFontOptions, IHasTemplatableFontOptions, IAlignable, IHasIsDefault, IHasFiltersToImport
    {
        [ProtoMember(1)]
        public string Text { get; set; }

        [ProtoMember(2)]
        public Templatable<FontOptions> TemplatableFontOptions { get; set; }

        [ProtoMember(3, IsRequired = true)]
        public HorizontalAlignment HorizontalAlignment { get; set; }

        [ProtoMember(4, IsRequired = true)]
        public VerticalAlignment VerticalAlignment { get; set; }

        [ProtoMember(5)]
        public List<ColorRange> ColorRanges { get; set; }

        /// <summary>
        /// Id of the filter whose value picks the colour from ColorRanges; 0 means none.
        /// </summary>
        [ProtoMember(6)]
        public int ColorRangesDependancyId { get; set; }

        [ProtoMember(7)]
        public int AssignedPopupId { get; set; }

        [ProtoMember(8)]
        public bool IsPopupAssigned { get; set; }

        public TextCellContent()
        {
        }

        public TextCellContent(string text)
        {
            Text = text;
        }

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
        /// A cell without text and without a popup link shows nothing.
        /// </summary>
        public bool IsDefault()
        {
            return string.IsNullOrEmpty(Text) && !(IsPopupAssigned && AssignedPopupId != 0);
        }

        public IEnumerable<int> GetFiltersToImport(HashSet<int> importedItemsIds)
        {
            if (ColorRangesDependancyId > 0)
                yield return ColorRangesDependancyId;

            if (IsPopupAssigned && AssignedPopupId != 0 && !importedItemsIds.Contains(AssignedPopupId))
            {
                foreach (var id in FiltersToImportHelper.GetFiltersToImportFromAssignedPopup(AssignedPopupId, importedItemsIds))
                    yield return id;
            }
        }

        public override string ToString()
        {
            return Text;
        }
    }
}
