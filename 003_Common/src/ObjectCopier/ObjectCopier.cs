/*
 * Deep-copies an object by XML-serializing it to a string and deserializing that string. It uses
 * the serializer that XmlDynamicSerializers.Get returns when there is one, and otherwise a new
 * XmlSerializer.
 */
namespace Common.ObjectCopier
{
    using System;
    using System.IO;
    using System.Xml;
    using System.Xml.Serialization;

    public static class ObjectCopier
    {
        public static T Clone<T>(T source)
        {
            // The type check runs before the null check, so a null source of a non-serializable
            // type still throws.
            if (!typeof(T).IsSerializable)
            {
                throw new ArgumentException("The type must be serializable.", nameof(source));
            }

            if (Equals(source, null))
            {
                return (T)default(T);
            }

            // Round-trips through an in-memory buffer owned by this call.
            TextWriter w = new StringWriter();

            var serializer = XmlDynamicSerializers.Get<T>() ?? new XmlSerializer(typeof(T));

            serializer.Serialize(w, source);
            w.Close();

            // DTD processing is prohibited, so a document type declaration in the text makes
            // reading fail.
            XmlReader reader = new XmlTextReader(new StringReader(w.ToString())) { DtdProcessing = DtdProcessing.Prohibit };
            T res = (T)serializer.Deserialize(reader);
            reader.Close();
            return res;
        }
    }
}
