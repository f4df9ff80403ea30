/*
 * Deep-copies an object through a protobuf-net serialize and deserialize round trip, so only
 * members protobuf-net serializes carry over.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using ProtoBuf;

namespace Common
{
    public class ObjectCopierProto : ObjectCopier.IObjectCopier
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public T Clone<T>(T source)
        {
            return Serializer.DeepClone(source);
        }
    }
}
