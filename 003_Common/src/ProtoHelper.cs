/*
 * Wraps protobuf-net serialization to and from files, byte arrays and Base64 strings. Overloads
 * that take a RuntimeTypeModel use that model instead of the default one. The length-prefixed pair
 * writes a Base128 prefix tagged with a type id, and reads it back through a TypeResolver that
 * maps the id to a type. Each method opens its own stream and disposes it before returning.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using ProtoBuf;
using ProtoBuf.Meta;

namespace Common
{
    public static class ProtoHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SerializeToFile(string file, object obj)
        {
            using (var st = File.Create(file))
                Serializer.Serialize(st, obj);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string SerializeToString(this object obj)
        {
            using (var ms = new MemoryStream())
            {
                Serializer.Serialize(ms, obj);
                // GetBuffer may be longer than the data, so only the first Length bytes are
                // encoded. This avoids the copy that ToArray makes.
                return Convert.ToBase64String(ms.GetBuffer(), 0, (int)ms.Length);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string SerializeToString(object obj, RuntimeTypeModel model)
        {
            using (var ms = new MemoryStream())
            {
                model.Serialize(ms, obj);
                return Convert.ToBase64String(ms.GetBuffer(), 0, (int)ms.Length);
            }
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] SerializeToBytes(this object obj)
        {
            using (var ms = new MemoryStream())
            {
                Serializer.Serialize(ms, obj);
                return ms.ToArray();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T Deserialize<T>(byte[] bytes, RuntimeTypeModel model)
        {
            // A null model falls back to the default serializer through the byte-array overload.
            if (model == null)
                return Deserialize<T>(bytes);

            using (var ms = new MemoryStream(bytes))
                return (T)model.Deserialize(ms, null, typeof(T));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T Deserialize<T>(this byte[] bytes)
        {
            using (var ms = new MemoryStream(bytes))
                return Serializer.Deserialize<T>(ms);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T Deserialize<T>(string str)
        {
            // Reverses SerializeToString: decodes Base64, then deserializes the bytes.
            using (var ms = new MemoryStream(Convert.FromBase64String(str)))
                return Serializer.Deserialize<T>(ms);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T DeserializeFromFile<T>(string file)
        {
            using (var st = new FileStream(file, FileMode.Open))
                return Serializer.Deserialize<T>(st);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T DeserializeFromFile<T>(string file, RuntimeTypeModel model)
        {
            using (var st = new FileStream(file, FileMode.Open))
                return (T)model.Deserialize(st, null, typeof(T));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] SerializeWithLengthPrefix(object obj, int typeId)
        {
            using (var ms = new MemoryStream())
            {
                // typeId is written as the field number in the prefix. A reader uses it to pick
                // the target type.
                Serializer.NonGeneric.SerializeWithLengthPrefix(ms, obj, PrefixStyle.Base128, typeId);
                return ms.ToArray();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static object DeserializeWithLengthPrefix(byte[] data, TypeResolver resolver)
        {
            using (var ms = new MemoryStream(data))
            {
                object obj = null;
                // The resolver turns the prefix's field number into a type. The bool result is not
                // checked, so the caller gets whatever obj was set to, possibly null.
                Serializer.NonGeneric.TryDeserializeWithLengthPrefix(ms, PrefixStyle.Base128, resolver, out obj);
                return obj;
            }
        }
    }
}
