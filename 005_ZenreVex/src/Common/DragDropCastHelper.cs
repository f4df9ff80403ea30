using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace ZenreVex.Common
{
    /// <summary>
    /// Connects DragDropController to view models: a drag source's data context gives the drag
    /// data, and a drop target's data context takes the parts it implements IDropReceiver&lt;T&gt;
    /// for. IDropReceiver&lt;DragInfo&gt; receives the whole DragInfo.
    /// </summary>
    public static class DragDropCastHelper
    {
        /// <summary>
        /// Null when the data context offers nothing to drag.
        /// </summary>
        public static DragInfo GetDragData(object dataContext)
        {
            var dragInfo = new DragInfo();

            switch (dataContext)
            {
                case IMultipleDragSource multipleSource:
                    multipleSource.GetDragDatas()?.ForEach(dragInfo.AddDataAndCast);
                    break;
                case ITreeItem treeItem:
                    dragInfo.AddDataAndCast(treeItem.GetDragData());
                    break;
            }

            return dragInfo.Datas.Count == 0 ? null : dragInfo;
        }

        /// <summary>
        /// The part of type T of the DragInfo being dropped; default when the drop carries no
        /// DragInfo or no such part.
        /// </summary>
        public static T GetDragData<T>(this DragEventArgs e)
        {
            var dragInfo = e.Data.GetData(typeof(DragInfo)) as DragInfo;
            return dragInfo == null ? default(T) : dragInfo.GetData<T>();
        }

        public static bool CanDrop(object dataContext, DragInfo dragInfo)
        {
            return GetReceivers(dataContext, dragInfo).Any(x => x.CanDrop());
        }

        /// <summary>
        /// The first receiver interface that accepts its part gets it.
        /// </summary>
        public static void Drop(object dataContext, DragInfo dragInfo)
        {
            GetReceivers(dataContext, dragInfo).FirstOrDefault(x => x.CanDrop())?.Drop();
        }

        private static IEnumerable<Receiver> GetReceivers(object dataContext, DragInfo dragInfo)
        {
            if (dataContext == null || dragInfo == null)
                yield break;

            foreach (var receiverType in dataContext.GetType().GetInterfaces()
                         .Where(x => x.IsGenericType && x.GetGenericTypeDefinition() == typeof(IDropReceiver<>)))
            {
                var dataType = receiverType.GetGenericArguments()[0];
                var data = dataType == typeof(DragInfo)
                    ? dragInfo
                    : dragInfo.Datas.Values.FirstOrDefault(dataType.IsInstanceOfType);

                if (data == null)
                    continue;

                yield return new Receiver(dataContext, receiverType, data);
            }
        }

        private class Receiver
        {
            private readonly object target;
            private readonly Type receiverType;
            private readonly object data;

            public Receiver(object target, Type receiverType, object data)
            {
                this.target = target;
                this.receiverType = receiverType;
                this.data = data;
            }

            public bool CanDrop()
            {
                return (bool)receiverType.GetMethod(nameof(IDropReceiver<object>.OnDragOver)).Invoke(target, new[] { data });
            }

            public void Drop()
            {
                receiverType.GetMethod(nameof(IDropReceiver<object>.Receive)).Invoke(target, new[] { data });
            }
        }
    }
}
