using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common;
using ZenreVex.Model;

namespace ZenreVex.Common
{
    /// <summary>
    /// The stored entities of one type, one file each under PathsProvider's directory for the type
    /// (subfolders included). The files are read on first use. Saving writes the entity's file into
    /// its PathDirectory (the type's directory when it has none) and publishes MultiEntitySaved;
    /// deleting removes the file and publishes MultiEntityDeleted.
    /// </summary>
    public class Repository<T> where T : MultiEntity
    {
        private readonly object locker = new object();
        private readonly SaveLoadObjectProto saveLoadService = new SaveLoadObjectProto();
        private List<T> objects;

        public List<T> ListObjects
        {
            get
            {
                lock (locker)
                {
                    return objects ?? (objects = Load());
                }
            }
        }

        public bool Contains(int id)
        {
            return GetById(id) != null;
        }

        public T GetById(int id)
        {
            return ListObjects.FirstOrDefault(x => x.Id == id);
        }

        public T GetByName(string name)
        {
            return ListObjects.FirstOrDefault(x => x.Name == name);
        }

        public T FindOrThrow(string name)
        {
            var entity = GetByName(name);
            if (entity == null)
                throw new InvalidOperationException(string.Format("{0} \"{1}\" is not found", typeof(T).Name, name));

            return entity;
        }

        /// <summary>
        /// Adds to the list only; the file is written by SaveObject.
        /// </summary>
        public void AddObject(T entity)
        {
            lock (locker)
            {
                ListObjects.Add(entity);
            }
        }

        public void SaveObject(T entity)
        {
            if (string.IsNullOrEmpty(entity.PathDirectory))
                entity.PathDirectory = PathsProvider.GetAbsoluteDir<T>();

            saveLoadService.SaveObject(entity.GetFilePath(), entity);

            Workflow.EventAggregator.GetEvent<MultiEntitySaved<T>>().Publish(entity);
        }

        public void AddAndSave(T entity)
        {
            AddObject(entity);
            SaveObject(entity);
        }

        public void RemoveAndDeleteObject(T entity)
        {
            lock (locker)
            {
                ListObjects.Remove(entity);
            }

            var path = entity.GetFilePath();
            if (File.Exists(path))
                File.Delete(path);

            Workflow.EventAggregator.GetEvent<MultiEntityDeleted<T>>().Publish(entity);
        }

        /// <summary>
        /// Source takes target's place: source's own file is deleted, then source gets target's id
        /// and file and replaces target in the list (so callers holding source see the id that
        /// stays in the repository).
        /// </summary>
        public void Overwrite(T source, T target)
        {
            RemoveAndDeleteObject(source);

            source.Id = target.Id;
            source.PathDirectory = target.PathDirectory;

            lock (locker)
            {
                var index = ListObjects.IndexOf(target);
                if (index >= 0)
                    ListObjects[index] = source;
                else
                    ListObjects.Add(source);
            }

            SaveObject(source);
        }

        /// <summary>
        /// Unreadable files are skipped, and of two files with the same id only the first is kept.
        /// </summary>
        private List<T> Load()
        {
            var result = new List<T>();
            var directory = PathsProvider.GetAbsoluteDir<T>();

            if (!Directory.Exists(directory))
                return result;

            var ids = new HashSet<int>();
            foreach (var file in Directory.GetFiles(directory, "*" + PathsProvider.GetExtension<T>(), SearchOption.AllDirectories))
            {
                var entity = saveLoadService.TryLoadObject<T>(file);
                if (entity == null || !ids.Add(entity.Id))
                    continue;

                entity.PathDirectory = Path.GetDirectoryName(file);
                result.Add(entity);
            }

            return result;
        }
    }
}
