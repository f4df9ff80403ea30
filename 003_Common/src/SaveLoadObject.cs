/*
 * Saves and loads objects as files in JSON, protobuf or XML behind one service interface. The
 * abstract base wraps the format-specific LoadObject and SaveObject in a per-instance lock and
 * turns failures into default(T) or false; the subclasses supply the format. The protobuf and XML
 * writers serialize into memory before deleting and rewriting the file. The protobuf reader can
 * use a supplied type model, which its writer refuses.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Gurock.SmartInspect;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using ProtoBuf;
using ProtoBuf.Meta;

namespace Common
{
    public abstract class SaveLoadObjectBase : ISaveLoadObjectService
    {
        /// <summary>
        /// Per instance, so two service instances working on the same path do not exclude each
        /// other.
        /// </summary>
        private object _lock = new object();
        public abstract T LoadObject<T>(string path);
        public abstract void SaveObject<T>(string path, T obj);

        public T TryLoadObject<T>(string path)
        {
            lock (_lock)
            {
                // A missing file gives default(T), which is null for reference types, without
                // calling LoadObject. Any load exception gives the same result, so the caller
                // cannot tell a missing file from an unreadable one.
                if (!File.Exists(path))
                {
                    return default(T);
                }
                try
                {
                    return LoadObject<T>(path);
                }
                catch (Exception)
                {
                    return default(T);
                }
            }
        }

        public bool TrySaveObject<T>(string path, T obj)
        {
            lock (_lock)
            {
                try
                {
                    SaveObject(path, obj);
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }
    }

    public class SaveLoadObjectJson : SaveLoadObjectBase
    {        
        /// <summary>
        /// Public and static, so a change here affects saves by every JSON instance. LoadObject
        /// does not pass these settings, so reading uses the defaults.
        /// </summary>
        public static JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new WritablePropertiesOnlyResolver(),
            Formatting = Formatting.Indented
        };

        public override T LoadObject<T>(string path)
        {
            var res = JsonConvert.DeserializeObject<T>(File.ReadAllText(path));    
            return res;
        }

        public override void SaveObject<T>(string path, T obj)
        {            
            // The target directory is created before writing, and WriteAllText replaces any
            // existing file.
            DirectoryHelper.CreateIfNotExists(DirectoryHelper.GetDirectoryAbsolutePath(path));                                                        
            File.WriteAllText(path, JsonConvert.SerializeObject(obj, Settings));
        }
    }

    public class WritablePropertiesOnlyResolver : DefaultContractResolver
    {
        protected override System.Collections.Generic.IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
        {
            // Drops properties that cannot be set, so a get-only computed property is not written
            // and the saved JSON holds only what can be restored.
            return base.CreateProperties(type, memberSerialization).Where(p => p.Writable).ToList();            
        }
    }

    public class SaveLoadObjectProto : SaveLoadObjectBase
    {
        public RuntimeTypeModel Model { get; set; }
        /// <summary>
        /// This inner lock is also taken when LoadObject or SaveObject is called directly, without
        /// the base class's Try wrappers.
        /// </summary>
        private object _writeLoadMutex = new object();

        public SaveLoadObjectProto()
        {
        }

        /// <summary>
        /// Loads with the given type model, e.g. one describing an older file layout.
        /// </summary>
        public SaveLoadObjectProto(RuntimeTypeModel model)
        {
            Model = model;
        }

        public override T LoadObject<T>(string path)
        {
            lock (_writeLoadMutex)
            {
                try
                {                                        
                    using (var fs = File.OpenRead(path))
                    {
                        // Without a model, protobuf-net's default model built from T's attributes
                        // is used.
                        if (Model == null)
                            return Serializer.Deserialize<T>(fs);
                        return (T)Model.Deserialize(fs, null, typeof(T));
                    }

                }
                catch (Exception e)
                {
                    Logger.Main.LogExceptionUnique("in Proto.LoadObject "+path, e, null, Level.Warning);
                    // Errors are logged, then rethrown wrapped with the type name and path, so
                    // TryLoadObject still sees an exception and returns default.
                    throw new InvalidOperationException(String.Format("Failed to read {0} from file \"{1}\"", typeof(T).Name, path), e);
                }
            }
        }

        public override void SaveObject<T>(string path, T obj)
        {
            lock (_writeLoadMutex)
            {
                // This check sits before the try, so its exception is not logged; TrySaveObject
                // turns it into false.
                if (Model != null)
                    throw new NotImplementedException("SaveObject by custom RuntimeTypeModel is not implemented");
                try
                {                   
                    Logger.Main.LogMessage("SAVE OBJECT : " + path + "\n"+Environment.StackTrace);
                    var ms = new MemoryStream();
                    Serializer.Serialize(ms, obj);
                    if (File.Exists(path))
                    {
                        // The object is serialized in memory first, so a failed serialize leaves
                        // the old file as it was.
                        File.Delete(path);                        
                    }
                    DirectoryHelper.CreateIfNotExists(DirectoryHelper.GetDirectoryAbsolutePath(path));                    
                    // FileMode.Truncate needs an existing file, so an empty one is created and
                    // closed first. MemoryStream.WriteTo then writes the whole buffer, whatever
                    // its position.
                    using (File.Create(path))
                    {
                    }
                    using (var fs = new FileStream(path, FileMode.Truncate))
                    {
                        ms.WriteTo(fs);
                    }                            
                }
                catch (Exception e)
                {
                    Logger.Main.LogExceptionUnique("in Proto.SaveObejct " + path, e, null, Level.Warning);
                    throw;
                }
            }
        }
    }

    public class SaveLoadObjectXML : SaveLoadObjectBase
    {
        public override T LoadObject<T>(string path)
        {
            // ReadWrite access needs write permission, so a file made read-only, as
            // FileHelper.BlockFileWrite does, cannot be loaded here. FileShare.ReadWrite lets
            // other open handles coexist.
            using (var openFileStream = new FileStream(path, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(T));
                return (T)serializer.Deserialize(openFileStream);
            }
        }

        public override void SaveObject<T>(string path, T obj)
        {
            // The object is serialized in memory first, so a failed serialize leaves the old file
            // as it was.
            var ms = new MemoryStream();
            using (TextWriter textWriter = new StreamWriter(ms))
            {
                // The serializer is built from the object's runtime type, while LoadObject uses
                // typeof(T). A null obj throws here, before the file is touched.
                XmlSerializer xmlSerializer = new XmlSerializer(obj.GetType());
                xmlSerializer.Serialize(textWriter, obj);
            }
            if (File.Exists(path))
            {
                File.Delete(path);
            }
            DirectoryHelper.CreateIfNotExists(DirectoryHelper.GetDirectoryAbsolutePath(path));
            // ToArray still works after disposing the StreamWriter closed ms, and it returns only
            // the bytes written.
            File.WriteAllBytes(path, ms.ToArray());
        }
    }
}
