using System;
using ZenreVex.Common;
using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// Saved border template of the older format, kept so stored entities still load. Newer
    /// templates are Template&lt;BorderOptions&gt;.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class TemplatedBorder : MultiEntity
    {
        [ProtoMember(1)]
        public BorderOptions BorderOptions;
    }
}
