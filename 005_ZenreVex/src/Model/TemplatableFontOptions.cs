/*
 * Holds font settings that either point to a shared template by id or carry custom options;
 * TemplateId 0 means the custom options apply.
 */
using ZenreVex.Common;
using ProtoBuf;

namespace ZenreVex.Model
{
    [ProtoContract]
    public class TemplatableFontOptions
    {
        [ProtoMember(1)]
        public int TemplateId { get; set; }

        [ProtoMember(2)]
        public FontOptions CustomFontOptions;

        public FontOptions GetFontOptions()
        {
            if (TemplateId == 0)
                return CustomFontOptions;
            var t = TemplateId.GetEntity<TemplatedFont>();
            // A template id whose template can no longer be found falls back to the custom
            // options.
            if (t == null)
                return CustomFontOptions;
            return t.FontOptions;
        }

        public void SetCustomFontOptions(FontOptions font)
        {
            CustomFontOptions = font;
            TemplateId = 0;
        }
    }
}
