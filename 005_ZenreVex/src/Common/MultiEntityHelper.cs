using System;
using System.Linq;
using Common;

namespace ZenreVex.Common
{
    public static class MultiEntityHelper
    {
        /// <summary>
        /// A name no stored entity of the type has: baseName itself if free, else baseName with the
        /// first free number appended ("Name 2", "Name 3", ...). Without a base name "New " plus
        /// the type name is used.
        /// </summary>
        public static string CreateNewUniqueName<T>(string baseName = null) where T : MultiEntity
        {
            baseName = string.IsNullOrEmpty(baseName) ? "New " + typeof(T).Name : baseName;

            var names = Workflow.Get<Repository<T>>().ListObjects.Select(x => x.Name).ToList();
            if (!names.Contains(baseName))
                return baseName;

            var number = 2;
            while (names.Contains(baseName + " " + number))
                number++;

            return baseName + " " + number;
        }

        /// <summary>
        /// The action runs whenever an entity of the type is created, saved or deleted.
        /// </summary>
        public static void SubscribeOnMultiEntityChanged<T>(Action<T> action) where T : MultiEntity
        {
            Workflow.EventAggregator.GetEvent<MultiEntityCreated<T>>().Subscribe(action);
            Workflow.EventAggregator.GetEvent<MultiEntitySaved<T>>().Subscribe(action);
            Workflow.EventAggregator.GetEvent<MultiEntityDeleted<T>>().Subscribe(action);
        }
    }
}
