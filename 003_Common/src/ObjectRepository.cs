/*
 * Provides a static service locator: ObjectRepository stores instances keyed by type and optional
 * name, and Workflow wraps it together with a replaceable Prism event aggregator and the file
 * persistence of SingleFileObjectManager. Workflow.Get<T> creates and registers a missing instance
 * on first request, using the public parameterless constructor or, for interfaces when
 * EnableAutoGeneration is set, a Moq mock. RegisterAndLoad registers a file path, loads the stored
 * object and registers it as the unnamed instance, so later Get and Save calls work on that same
 * object. Clear resets both the instances and the event aggregator.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using Gurock.SmartInspect;
using Microsoft.Practices.Prism.Events;
using Moq;

namespace Common
{
    public static class ObjectRepository
    {
        /// <summary>
        /// As a struct this key compares by field values, so an equal type and name find the same
        /// entry, and a null name marks the unnamed slot.
        /// </summary>
        struct KeyValue
        {
            public Type type;
            public string name;
        }

        static Dictionary<KeyValue, object> mDicPrototype = new Dictionary<KeyValue, object>();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RegisterInstance<T>(T instance)
        {
            RegisterInstance<T>(instance, null);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RegisterInstance<T>(T instance, string name)
        {
            // The key uses the static type T, so an object registered as its base type is found
            // only through the base type, and an existing type and name pair is overwritten.
            KeyValue kvInstance = new KeyValue { name = name, type = typeof(T) };

            if (!mDicPrototype.ContainsKey(kvInstance))
                mDicPrototype.Add(kvInstance, instance);
            else
                mDicPrototype[kvInstance] = instance;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T Get<T>()
        {
            return Get<T>(null);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T Get<T>(string name)
        {
            KeyValue kvInstance = new KeyValue { name = name, type = typeof(T) };
            object obj;
            mDicPrototype.TryGetValue(kvInstance, out obj);
            // A missing key yields default(T) instead of throwing; for example, Get<int>("x") with
            // nothing registered returns 0.
            if (obj == null)
                obj = (T)default(T);

            return (T)obj;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Clear()
        {
            // Removes every instance, named and unnamed; file registrations in
            // SingleFileObjectManager stay in place.
            mDicPrototype.Clear();
        }
    }

    public static class Workflow
    {
        /// <summary>
        /// Save and SaveIfNotDefault publish through this property, and GetEvent and Subscribe
        /// resolve events through it as well.
        /// </summary>
        static IEventAggregator mEventAggregator = new EventAggregator();
        /// <summary>
        /// Taken only by IsInitialized and the parameterless Get, so concurrent Get calls create a
        /// missing instance once; the other members here do not lock.
        /// </summary>
        static object mLockForObjectGet = new object();
        /// <summary>
        /// Off by default; while off, Get&lt;T&gt; on an unregistered interface registers and
        /// returns null.
        /// </summary>
        static bool bEnableAutoGeneration = false;

        /// <summary>
        /// Publishers fetch the aggregator anew on each call, so after a replacement, subscribers
        /// of the old aggregator receive nothing published afterwards.
        /// </summary>
        public static IEventAggregator EventAggregator { 
            get { return mEventAggregator; } 
            set { mEventAggregator = value; } 
        }

        public static bool EnableAutoGeneration
        {
            get { return bEnableAutoGeneration; }
            set { bEnableAutoGeneration = value; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            return EventAggregator.GetEvent<TEventType>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RegisterInstance<T>(T instance)
        {
            ObjectRepository.RegisterInstance<T>(instance);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RegisterInstance<T>(T instance, string name)
        {
            ObjectRepository.RegisterInstance<T>(instance, name);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T GetOrThrow<T>() where T : class
        {
            // Unlike Get<T>, nothing is created here, and an unregistered type throws
            // InvalidOperationException.
            T instance = ObjectRepository.Get<T>();
            if (instance == null)
                throw new InvalidOperationException(string.Format("{0} is not defined in the workflow", typeof(T)));

            return instance;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsInitialized<T>() where T : class
        {
            lock (mLockForObjectGet)
            {
                T instance = ObjectRepository.Get<T>();
                return instance != null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T Get<T>() where T : class
        {
            lock (mLockForObjectGet)
            {
                T instance = ObjectRepository.Get<T>();
                if (Object.Equals(instance, null))
                {
                    if (typeof(T).IsInterface)
                    {
                        // With auto generation off, instance stays null and null is stored, which
                        // acts like no entry because ObjectRepository.Get maps null to default.
                        if (EnableAutoGeneration)
                            instance = new Mock<T>().Object;
                    }
                    else
                        instance = (T)Activator.CreateInstance(typeof(T));

                    // Caching the new instance makes later Get, GetOrThrow and Save<T>() calls
                    // return this same object.
                    ObjectRepository.RegisterInstance<T>(instance);
                }
                return (T)instance;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T Get<T>(string name)
        {
            // Named lookups never create anything, and an unknown name returns default(T).
            return ObjectRepository.Get<T>(name);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RegisterPath<T>(string path, ISaveLoadObjectService saveLoadObjectService) where T : new()
        {
            SingleFileObjectManager.RegisterPath<T>(path, saveLoadObjectService, new T());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RegisterPath<T>(string path, ISaveLoadObjectService saveLoadService, T defValue)
        {
            SingleFileObjectManager.RegisterPath<T>(path, saveLoadService, defValue);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T Load<T>()
        {
            return SingleFileObjectManager.Load<T>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RegisterAndLoad<T>(string path, ISaveLoadObjectService saveLoadObjectService) where T : new()
        {
            RegisterPath<T>(path, saveLoadObjectService);
            // Load falls back to the registered default when nothing usable is stored, and if the
            // service throws FileLoadException, default(T) is registered.
            RegisterInstance<T>(Load<T>());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RegisterAndLoad<T>(string path, ISaveLoadObjectService saveLoadObjectService, T defObj) where T : new()
        {
            RegisterPath<T>(path, saveLoadObjectService, defObj);
            RegisterInstance<T>(Load<T>());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Save<T>() where T : class
        {
            // Saves the current unnamed instance, creating it through Get<T> first if none is
            // registered.
            SingleFileObjectManager.Save<T>(Get<T>());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Save<T>(T obj)
        {
            SingleFileObjectManager.Save<T>(obj);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SaveNewInstance<T>(T obj)
        {
            // Registering first makes later Get<T> return obj, then the event is published and the
            // file written.
            RegisterInstance<T>(obj);
            Save(obj);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Subscribe<T, K>(Action<K> action) where T : CompositePresentationEvent<K>, new()
        {
            // Subscribes on the aggregator current at call time; a later Clear or replacement of
            // EventAggregator leaves this subscription on the old one.
            EventAggregator.GetEvent<T>().Subscribe(action);
        }
                
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Clear()
        {
            ObjectRepository.Clear();
            // A fresh aggregator means events published after Clear reach no earlier subscribers.
            EventAggregator = new EventAggregator();
        }
    }
}
