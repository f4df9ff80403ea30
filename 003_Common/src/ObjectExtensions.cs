using System;
using ProtoBuf;

namespace Common
{
    public static class ObjectExtensions
    {
        /// <summary>
        /// Plain cast usable in a call chain, e.g. d.Cast&lt;Window&gt;(). Throws
        /// InvalidCastException when obj is not a T. For sequences LINQ's Cast is the better match
        /// wherever System.Linq is imported beside Common.
        /// </summary>
        public static T Cast<T>(this object obj)
        {
            return (T)obj;
        }

        /// <summary>
        /// Convert.ToInt32, e.g. for data reader cells.
        /// </summary>
        public static int ToInt(this object obj)
        {
            return Convert.ToInt32(obj);
        }

        /// <summary>
        /// Deep copy through protobuf-net of the object's runtime type, which must be a
        /// [ProtoContract] (or a registered subtype).
        /// </summary>
        public static T CloneByProto<T>(this T obj)
        {
            return obj == null ? obj : (T)ProtoBuf.Meta.RuntimeTypeModel.Default.DeepClone(obj);
        }
    }
}
