/*
 * Serializable data record holding an id, a color string, a description and a boolean flag, as
 * protobuf members 1 to 4.
 */
using ProtoBuf;

using System;

namespace ZenreVex.Model
{
    [ProtoContract]
    [Serializable]
    public class ColorMarker
    {
        /// <summary>
        /// A public field rather than a property; protobuf-net serializes both.
        /// </summary>
        [ProtoMember(1)]
        public Guid Id;

        [ProtoMember(2)]
        public string Color { get; set; }

        [ProtoMember(3)]
        public string Description { get; set; }

        [ProtoMember(4)]
        public bool IsReg { get; set; }
    }
}
