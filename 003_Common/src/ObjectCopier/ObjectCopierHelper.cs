/*
 * Returns an ObjectCopierProto when AttributesHelper reports a protobuf contract on the type, and
 * null for every other type.
 */
namespace Common.ObjectCopier
{
    using System;
    using System.Runtime.CompilerServices;

    public class ObjectCopierHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IObjectCopier GetCopier(Type type)
        {
            if (AttributesHelper.HasProtoContract(type))
                return new ObjectCopierProto();
            return null;
        }
    }
}
