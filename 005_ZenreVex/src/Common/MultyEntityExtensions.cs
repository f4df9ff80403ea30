using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common;
using ZenreVex.Model;

namespace ZenreVex.Common
{
    /// <summary>
    /// Looks stored entities up by id in their Repository, and saves them back.
    /// </summary>
    public static class MultyEntityExtensions
    {
        /// <summary>
        /// Null when no entity of the type has the id.
        /// </summary>
        public static T GetEntity<T>(this int id) where T : MultiEntity
        {
            return Workflow.Get<Repository<T>>().GetById(id);
        }

        public static T GetEntityOrThrow<T>(this int id) where T : MultiEntity
        {
            var entity = id.GetEntity<T>();
            if (entity == null)
                throw new InvalidOperationException(string.Format("{0} with id {1} is not found", typeof(T).Name, id));

            return entity;
        }

        /// <summary>
        /// One entry per id, in the same order; ids without an entity give null.
        /// </summary>
        public static IEnumerable<T> GetEntities<T>(this IEnumerable<int> ids) where T : MultiEntity
        {
            return ids.Select(x => x.GetEntity<T>());
        }

        /// <summary>
        /// The filters with the ids, in the same order; unknown ids give null.
        /// </summary>
        public static IEnumerable<Filter> GetFilters(this IEnumerable<int> ids)
        {
            return ids.GetEntities<Filter>();
        }

        /// <summary>
        /// The filter the container is built on; null when there is none.
        /// </summary>
        public static Filter GetFilter(this IFilterContainer container)
        {
            return container.FilterId.GetFilter();
        }

        public static bool IsValidEntityId<T>(this int id) where T : MultiEntity
        {
            return id.GetEntity<T>() != null;
        }

        public static Filter GetFilter(this int filterId)
        {
            return filterId.GetEntity<Filter>();
        }

        /// <summary>
        /// Writes the entity's file and returns the entity.
        /// </summary>
        public static T SaveEntity<T>(this T entity) where T : MultiEntity
        {
            Workflow.Get<Repository<T>>().SaveObject(entity);
            return entity;
        }

        /// <summary>
        /// The entity's file name: its id plus the type's extension.
        /// </summary>
        public static string GetFileName<T>(this T entity) where T : MultiEntity
        {
            return entity.Id + PathsProvider.GetExtension<T>();
        }

        /// <summary>
        /// The entity's file in its PathDirectory, or in the type's directory when it has none.
        /// </summary>
        public static string GetFilePath<T>(this T entity) where T : MultiEntity
        {
            var directory = string.IsNullOrEmpty(entity.PathDirectory) ? PathsProvider.GetAbsoluteDir<T>() : entity.PathDirectory;
            return Path.Combine(directory, entity.GetFileName());
        }
    }
}
