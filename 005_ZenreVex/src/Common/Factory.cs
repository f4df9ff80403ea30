using System;
using Common;

namespace ZenreVex.Common
{
    /// <summary>
    /// Creates and clones stored entities: each gets a new unique id, is added to the Repository
    /// and saved, and MultiEntityCreated or MultiEntityCloned is published.
    /// </summary>
    public class Factory<T> where T : MultiEntity
    {
        private Repository<T> Repository => Workflow.Get<Repository<T>>();

        /// <summary>
        /// A new entity with a unique default name.
        /// </summary>
        public T CreateObject()
        {
            return CreateObject(MultiEntityHelper.CreateNewUniqueName<T>());
        }

        public T CreateObject(string name)
        {
            var entity = (T)Activator.CreateInstance(typeof(T));
            entity.Name = name;
            return CreateObject(entity);
        }

        /// <summary>
        /// Stores an entity built elsewhere; it keeps its id unless it has none (0).
        /// </summary>
        public T CreateObject(T entity)
        {
            if (entity.Id == 0)
                entity.Id = IdHelper.GenerateUniqueId();

            Repository.AddAndSave(entity);
            Workflow.EventAggregator.GetEvent<MultiEntityCreated<T>>().Publish(entity);
            return entity;
        }

        /// <summary>
        /// A copy under a unique name made from the source's name.
        /// </summary>
        public T CloneObject(T source)
        {
            return CloneObject(MultiEntityHelper.CreateNewUniqueName<T>(source.Name), source);
        }

        /// <summary>
        /// A copy of source with a new id and the given name, in the same folder as the source and
        /// never a base entity. It is added to the repository at once; with toSave false its file is
        /// written only when it is saved later.
        /// </summary>
        public T CloneObject(string name, T source, bool toSave = true)
        {
            var clone = new ObjectCopierProto().Clone(source);
            clone.Id = IdHelper.GenerateUniqueId();
            clone.Name = name;
            clone.IsBase = false;
            clone.PathDirectory = source.PathDirectory;

            if (toSave)
                Repository.AddAndSave(clone);
            else
                Repository.AddObject(clone);

            Workflow.EventAggregator.GetEvent<MultiEntityCloned<T>>().Publish(new MultiEntityClonedEventArgs<T>(source, clone));
            return clone;
        }
    }
}
