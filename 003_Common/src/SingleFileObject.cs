using System;
using System.IO;

namespace Common
{
    /// <summary>
    /// Base of settings classes kept in one file each: Config\&lt;type name&gt;.cg under the working
    /// directory. Types marked [ProtoContract] are stored with protobuf-net, other types as XML.
    /// The file is registered with SingleFileObjectManager on first Load or Save, so saving also
    /// publishes SingletonChanged&lt;T&gt;.
    /// </summary>
    public class SingleFileObject<T> : ICloneable<T> where T : SingleFileObject<T>, new()
    {
        private static readonly object RegisterLock = new object();
        private static bool _isRegistered;

        private static void RegisterIfNeeded()
        {
            lock (RegisterLock)
            {
                if (_isRegistered)
                    return;

                var path = Path.Combine(Environment.CurrentDirectory, "Config", typeof(T).Name + ".cg");
                ISaveLoadObjectService service = AttributesHelper.HasProtoContract(typeof(T))
                    ? (ISaveLoadObjectService)new SaveLoadObjectProto()
                    : new SaveLoadObjectXML();

                // No default is registered, so a missing or unreadable file loads as null and Load
                // builds the default itself.
                SingleFileObjectManager.RegisterPath<T>(path, service, default(T));
                _isRegistered = true;
            }
        }

        /// <summary>
        /// Reads the saved settings. When there is no readable file, a type implementing
        /// IHasDefault gives its Default(); any other type returns this instance unchanged.
        /// </summary>
        public virtual T Load()
        {
            RegisterIfNeeded();

            var loaded = SingleFileObjectManager.Load<T>();
            if (loaded != null)
                return loaded;

            var hasDefault = this as IHasDefault<T>;
            return hasDefault != null ? hasDefault.Default() : (T)this;
        }

        /// <summary>
        /// Writes this instance to its file and publishes SingletonChanged&lt;T&gt; with it.
        /// </summary>
        public void Save()
        {
            RegisterIfNeeded();

            SingleFileObjectManager.Save<T>((T)this);
        }
    
        /// <summary>
        /// A deep copy made through the same serializer the settings are saved with: protobuf-net
        /// for [ProtoContract] types, an XML round trip otherwise.
        /// </summary>
        public virtual T Clone()
        {
            if (AttributesHelper.HasProtoContract(typeof(T)))
                return ProtoBuf.Serializer.DeepClone((T)this);

            var serializer = new System.Xml.Serialization.XmlSerializer(typeof(T));
            using (var stream = new MemoryStream())
            {
                serializer.Serialize(stream, this);
                stream.Position = 0;
                return (T)serializer.Deserialize(stream);
            }
        }
}
}
