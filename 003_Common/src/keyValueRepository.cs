using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace Common
{
    // хранение настроек в файлах с названием = название настройки
    public class KeyValueRepositorSaveLoad<TKey, TValue> : IKeyValueRepositorySaveLoad<TKey, TValue>
        where TValue : class
    {
        readonly string dir;
        readonly string extension;

        readonly ISaveLoadObjectService saveLoad;
        readonly Func<TKey, string> getFileName;

        public KeyValueRepositorSaveLoad(
            string dir, string extension,
            ISaveLoadObjectService saveLoad,
            Func<TKey, string> getFileName)
        {
            this.dir = dir;
            this.extension = extension;
            this.saveLoad = saveLoad;
            this.getFileName = getFileName;
        }

        public void Save(TKey key, TValue value)
        {
            DirectoryHelper.CreateIfNotExists(dir);
            saveLoad.SaveObject(GetPath(key, value), value);
        }

        public List<TValue> LoadAll()
        {
            DirectoryHelper.CreateIfNotExists(dir);
            var result = new List<TValue>();
            foreach (var path in Directory.GetFiles(dir, "*" + extension))
            {
                var value = saveLoad.LoadObject<TValue>(path);
                if (value != null)
                    result.Add(value);
            }
            return result;
        }

        public string GetPath(TKey key, TValue value)
        {
            return Path.Combine(dir, FileHelper.ReplaceRestrictedCharsInFileName(getFileName(key)) + extension);
        }
    }
    public class KeyValueRepository<TKey, TValue>
    {
        readonly IKeyValueRepositorySaveLoad<TKey, TValue> saveLoad;
        readonly Func<TValue, TKey> keyFromValueFunc;
        public Dictionary<TKey, TValue> Values;

        public KeyValueRepository(
            IKeyValueRepositorySaveLoad<TKey, TValue> saveLoad,
            Func<TValue, TKey> keyFromValueFunc)
        {
            Values = new Dictionary<TKey, TValue>();
            this.saveLoad = saveLoad;
            this.keyFromValueFunc = keyFromValueFunc;
        }
        public void Add(TKey key, TValue value)
        {
            Values.AddOrSet(key, value);
        }
        public TValue Get(TKey key)
        {
            return Values.GetValue(key);
        }
        public void Save(TValue value)
        {
            var key = keyFromValueFunc(value);
            if (!Values.ContainsKey(key))
                Values.Add(key, value);
            Values[key] = value;
            saveLoad.Save(key, value);
            Workflow.EventAggregator.GetEvent<CompositeEvents.ObjectSaved<TValue>>().Publish(value);
        }
        public void LoadAll()
        {
            {
                var stopwatch = Stopwatch.StartNew();
                Values.Clear();
                saveLoad
                    .LoadAll()
                    .ForEach(x => Values.AddIfNotExists(keyFromValueFunc(x), x));
                stopwatch.Stop();
                Logger.Main.LogMessage(
                    "{0} repository loaded {1} entities for time = {2}ms",
                    GetType(), Values.Count, stopwatch.ElapsedMilliseconds);
            }
        }
    }
}
