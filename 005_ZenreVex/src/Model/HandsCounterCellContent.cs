/*
 * Protobuf-serialized cell content holding a filter reference by id, templatable font options and
 * horizontal and vertical alignment. ToString resolves the filter id through GetEntity to label
 * the cell. The FontOptions property is a convenience view over TemplatableFontOptions: reading
 * yields the templatable's current value, and writing stores a custom value, creating the
 * templatable on the first write.
 */
using ProtoBuf;
using System.Runtime.CompilerServices;
using System.Windows;
using ZenreVex.Common;
using ZenreVex.Model.Interfaces;

namespace ZenreVex.Model
{
    [ProtoContract]
    public class HandsCounterCellContent : ProtoObject, IFilterContainer, IHasFontOptions, IHasTemplatableFontOptions, IAlignable, IShouldBeShownAfterFold
    {
        [ProtoMember(1)]
        public int FilterId { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]set; }
        [ProtoMember(2)]
        public Templatable<FontOptions> TemplatableFontOptions { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]set; }
        [ProtoMember(3, IsRequired = true)]
        public HorizontalAlignment HorizontalAlignment { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]set; }
        [ProtoMember(4, IsRequired = true)]
        public VerticalAlignment VerticalAlignment { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            // Falls back to "not found" when GetEntity yields null or the filter's Name is null;
            // for example, a FilterId of 7 with no matching Filter gives "HC:not found".
            return "HC:" + (FilterId.GetEntity<Filter>()?.Name ?? "not found");
        }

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
    }
}
