using System;
using ZenreVex.Common;
using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// A colour for the stat values falling in Range (for example 0..10 shown red).
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class ColorRange
    {
        [ProtoMember(1)]
        public Range Range;

        [ProtoMember(2)]
        public string Color;

        public ColorRange()
        {
        }

        public ColorRange(double left, double right, string color)
        {
            Range = new Range(left, right);
            Color = color;
        }
    }
}
