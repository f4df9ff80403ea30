using System;
using ZenreVex.Common;
using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// Saved background template of the older format, kept so stored entities still load. Newer
    /// templates are Template&lt;CellBackground&gt;.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class TemplatedBackground : MultiEntity
    {
        [ProtoMember(1)]
        public CellBackground Background;
    }
}
