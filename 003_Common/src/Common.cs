/*
 * Keeps per-type registrations that tie a type to a file path, a save/load service and a default
 * value, then loads and saves one object of that type through that service. RegisterPath must run
 * for a type before Load, Save or SaveIfNotDefault, which otherwise throw, and a second
 * registration for the same type replaces the first. Saves publish a SingletonChanged event for
 * the type on the Workflow event aggregator before writing. A second class caches one
 * XmlSerializer per root type, built with element overrides that map each listed subtype to an
 * element named after its full type name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Events;

using Gurock.SmartInspect;

namespace Common
{
    public class SingleFileObjectManager
    {
        /// <summary>
        /// Static map from the registered type to its settings, holding one entry per type and
        /// shared by every caller.
        /// </summary>
        static Dictionary<Type, SingleFileObjInfo> m_dictSingleton = new Dictionary<Type, SingleFileObjInfo>();
        struct SingleFileObjInfo
        {
            public string Path;
            public ISaveLoadObjectService ServiceSaveLoad;
            /// <summary>
            /// Holds the default value itself, not a factory, so for reference types each fallback
            /// in Load hands out this same stored object.
            /// </summary>
            public Object objInitFunc;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RegisterPath<T>(string path, ISaveLoadObjectService saveLoadObjectService) where T : new()
        {
            // The default is built once, at registration time, from T's parameterless constructor.
            RegisterPath<T>(path, saveLoadObjectService, new T());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RegisterPath<T>(string path, ISaveLoadObjectService saveLoadService, T defValue)
        {
            SingleFileObjInfo info = new SingleFileObjInfo
            {
                Path = path,
                ServiceSaveLoad = saveLoadService,
                objInitFunc = defValue
            };

            // Adding or overwriting keeps one entry per type, so re-registering changes the path,
            // service and default for all later calls.
            if (!m_dictSingleton.ContainsKey(typeof(T)))
                m_dictSingleton.Add(typeof(T), info);
            else
                m_dictSingleton[typeof(T)] = info;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T Load<T>()
        {
            try
            {
                // An unregistered type throws a plain Exception, which the FileLoadException
                // handler below does not catch, so it reaches the caller.
                if (!m_dictSingleton.ContainsKey(typeof(T)))
                    throw new Exception("SingleFileObject is not registered : " + typeof(T).ToString());

                SingleFileObjInfo info = m_dictSingleton[typeof(T)];

                T loadObj = info.ServiceSaveLoad.TryLoadObject<T>(info.Path);
                // Both null and a value equal to default(T) fall back to the registered default;
                // for T = int, a stored 0 equals default(int), so the registered default is
                // returned instead.
                if (loadObj == null || loadObj.Equals(default(T)))
                    return (T)(info.objInitFunc);
                else
                    return loadObj;
            }
            catch (FileLoadException e)
            {
                // Only FileLoadException is handled: it is logged with the registered path, and
                // the load yields default(T), which is null for reference types.
                SiAuto.Main.LogException("int SingleFileObjectManager.Load  " + m_dictSingleton[typeof(T)].Path, e.InnerException);
                return default(T);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Save<T>(T obj)
        {
            // Subscribers are notified of the new value before the registration lookup and the
            // write.
            Workflow.EventAggregator.GetEvent<CompositeEvents.SingletonChanged<T>>().Publish(obj);

            // The lookup uses the runtime type of obj rather than T, so an instance of a subclass
            // needs its own registration, and a null obj fails here with NullReferenceException.
            if (!m_dictSingleton.ContainsKey(obj.GetType()))
                throw new Exception("SingleFileObject is not registered : " + typeof(T).ToString());

            SingleFileObjInfo info = m_dictSingleton[obj.GetType()];

            info.ServiceSaveLoad.SaveObject<T>(info.Path, obj);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SaveIfNotDefault<T>(T obj) where T : IEquatable<T>, IHasDefault<T>
        {
            Workflow.EventAggregator.GetEvent<CompositeEvents.SingletonChanged<T>>().Publish(obj);

            if (!m_dictSingleton.ContainsKey(obj.GetType()))
                throw new Exception("SingleFileObject is not registered : " + typeof(T).ToString());

            SingleFileObjInfo info = m_dictSingleton[obj.GetType()];

            // A value equal to its own Default() is not written; the file at the path is removed
            // instead, so a file exists only while the value differs from the default.
            if (obj.Equals(obj.Default()))
                FileHelper.RemoveIfExists(info.Path);
            else
                info.ServiceSaveLoad.SaveObject<T>(info.Path, obj);
        }
    }

    public class XmlDynamicSerializers
    {
        private static Dictionary<Type, System.Xml.Serialization.XmlSerializer> m_dict = new Dictionary<Type, System.Xml.Serialization.XmlSerializer>();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Add<T>(List<Type> listSubtypes)
        {
            var serOverrides = new System.Xml.Serialization.XmlAttributeOverrides();
            var attrs = new System.Xml.Serialization.XmlAttributes();

            foreach (Type t in listSubtypes)
                attrs.XmlElements.Add(new System.Xml.Serialization.XmlElementAttribute(t.ToString(), t));
                
            // The element attributes are registered for the member of T whose name is T's full
            // type name.
            serOverrides.Add(typeof(T), typeof(T).ToString(), attrs);

            // Dictionary.Add throws ArgumentException if T was already added, so each type can be
            // set up only once.
            m_dict.Add(typeof(T), new System.Xml.Serialization.XmlSerializer(typeof(T), serOverrides));

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static System.Xml.Serialization.XmlSerializer Get<T>()
        {
            System.Xml.Serialization.XmlSerializer serializer = null;
            // A type that was never added leaves serializer null, so callers get null rather than
            // an exception.
            m_dict.TryGetValue(typeof(T), out serializer);

            return serializer;
        }

    }
}
