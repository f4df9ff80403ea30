using System;
using ZenreVex.Common;
using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// Saved font template of the older format; TemplatableFontOptions still resolves its ids.
    /// Newer templates are Template&lt;FontOptions&gt;.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class TemplatedFont : MultiEntity
    {
        [ProtoMember(1)]
        public FontOptions FontOptions;
    }
}
