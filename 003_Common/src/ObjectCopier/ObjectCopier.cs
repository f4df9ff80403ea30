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
            // Checked before the null test, so a non-serializable type throws even for a null
            // source.
            if (!typeof(T).IsSerializable)
            {
                throw new ArgumentException("The type must be serializable.", nameof(source));
            }

            if (Equals(source, null))
            {
                return (T)default(T);
            }

            // Round-trips through the file buf.cg in the current directory.
            TextWriter w = new StreamWriter("buf.cg");

            // A registered serializer is preferred. A new XmlSerializer is the fallback.
            var serializer = XmlDynamicSerializers.Get<T>() ?? new XmlSerializer(typeof(T));

            serializer.Serialize(w, source);
            w.Close();

            // DTD is prohibited, so XML carrying a DTD is rejected.
            XmlReader reader = new XmlTextReader(new FileStream("buf.cg", FileMode.Open)) { DtdProcessing = DtdProcessing.Prohibit };
            T res = (T)serializer.Deserialize(reader);
            reader.Close();
            return res;
        }
    }
}
