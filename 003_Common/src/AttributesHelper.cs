using System;
using ProtoBuf;

namespace Common
{
    public static class AttributesHelper
    {
        /// <summary>
        /// True when the type itself carries [ProtoContract], i.e. protobuf-net can serialize it.
        /// </summary>
        public static bool HasProtoContract(Type type)
        {
            return type.IsDefined(typeof(ProtoContractAttribute), false);
        }
    }
}
