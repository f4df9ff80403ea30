using System;
using ProtoBuf;

namespace ZenreVex.Common
{
    /// <summary>
    /// Background of a stats table cell: a brush given as a colour string ("#FF102030",
    /// "Transparent", ...).
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class CellBackground
    {
        [ProtoMember(1)]
        public string Background;

        public CellBackground()
        {
        }

        public CellBackground(string background)
        {
            Background = background;
        }

        /// <summary>
        /// A new transparent background on each call, so callers may change it freely.
        /// </summary>
        public static CellBackground Default => new CellBackground("Transparent");
    }
}
