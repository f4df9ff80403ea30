/*
 * Keeps entities in memory keyed by Id and stores the whole set as one protobuf-serialized list in
 * a database large object, whose oid is found through EntityKey. Load fills the dictionary from
 * that object and releases waiters. AddOrUpdate marks the set dirty, and Save writes it back only
 * when dirty. Reads, writes, saves and loads share one lock, so they never interleave.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ProtoBuf;

namespace Common
{
    public class EntitiesToSingleBlob<T, TId> where T : IHasId<TId>
    {
        public Dictionary<TId, T> Entities;
        /// <summary>
        /// Set by AddOrUpdate and cleared only after Save has written the blob.
        /// </summary>
        public bool RequiresSave;

        private readonly object _locker = new object();

        public bool IsLoading = false;
        public bool IsLoaded = false;
        /// <summary>
        /// Load resets this event while it reads and sets it when it is done, which releases
        /// WaitUntilLoaded callers.
        /// </summary>
        protected readonly ManualResetEvent LoadedManualResetEvent = new ManualResetEvent(false);

        public string EntityKey;

        public T Get(TId id)
        {
            lock (_locker)
            {
                {
                    T agParticipant;
                    if (Entities.TryGetValue(id, out agParticipant)) return agParticipant;
                    return default(T);
                }
            }
        }

        public void AddOrUpdate(T entity)
        {
            lock (_locker)
            {
                if (Entities.ContainsKey(entity.Id))
                    Entities[entity.Id] = entity;
                else
                    Entities.Add(entity.Id, entity);

                RequiresSave = true;
            }
        }

        public void Save()
        {
            lock (_locker)
            {
                if (RequiresSave)
                {
                    var list = Entities.Values.ToList();
                    // An oid of 0 means no large object exists yet for this key.
                    var oid = LargeObjectsTableHelper.GetOid(EntityKey);
                    using (var ms = new MemoryStream())
                    {
                        Serializer.Serialize(ms, list);
                        // Rewinds the stream so the write reads the serialized bytes from their
                        // start.
                        ms.Position = 0;
                        // With no object yet, a new one is created and its returned oid is
                        // recorded under EntityKey; otherwise the existing object is overwritten.
                        if (oid == 0)
                            LargeObjectsTableHelper.SetOid(
                                EntityKey, PgDatabaseHelper.WriteLargeObject(ms, 0));
                        else
                            PgDatabaseHelper.WriteLargeObject(ms, oid);
                    }

                    RequiresSave = false;
                }
            }
        }

        public virtual void Load()
        {
            lock (_locker)
            {
                IsLoading = true;
                LoadedManualResetEvent.Reset();

                var oid = LargeObjectsTableHelper.GetOid(EntityKey);
                // When nothing is stored, Entities is left as it was.
                if (oid != 0)
                {
                    using (var ms = new MemoryStream())
                    {
                        PgDatabaseHelper.ReadLargeObject(oid, ms);
                        ms.Position = 0;
                        // If the stored list holds duplicate Ids, ToDictionary throws and the
                        // event stays unset.
                        Entities = Serializer.Deserialize<List<T>>(ms).ToDictionary(x => x.Id, x=>x);
                    }
                }
                IsLoading = false;
                IsLoaded = true;
                LoadedManualResetEvent.Set();
            }
        }

        public async Task WaitUntilLoadedAsync()
        {
            // Runs the blocking wait on a separate task so the caller's thread is not held.
            await Task.Factory.StartNew(WaitUntilLoaded);
        }

        public void WaitUntilLoaded()
        {
            LoadedManualResetEvent.WaitOne();
        }

        public void ClearAndSave()
        {
            lock (_locker)
            {
                Entities.Clear();

                var oid = LargeObjectsTableHelper.GetOid(EntityKey);
                if (oid != 0)
                {
                    // Resets the key's oid to 0, so the next Save creates a new object.
                    PgDatabaseHelper.DeleteLargeObject(oid);
                    LargeObjectsTableHelper.SetOid(EntityKey, 0);
                }
            }
        }
    }
}
