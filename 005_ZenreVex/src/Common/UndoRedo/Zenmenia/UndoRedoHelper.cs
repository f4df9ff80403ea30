/*
 * Records reversible model changes and sends undo or redo requests to the nearest undo/redo
 * manager above a source object. SetModel pushes an operation that restores the earlier model by
 * calling SetModel again, so each undo also records its own reverse step. ExecuteUndo and
 * ExecuteRedo gather managers from the source upward, then act on the first one with pending work.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using Common.ObjectCopier;

namespace ZenreVex.Common.UndoRedo.Zenmenia
{
    public class UndoRedoHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetModel<T>(ViewModelBase<T> vm, T model, UndoRedoManager undoRedoManager, IObjectCopier iObjectCopier)
        {
            // The snapshot is taken before vm.SetModel, so the pushed closure captures the model
            // as it was.
            var buf = iObjectCopier.Clone(vm.GetModel());
            undoRedoManager.Push(new UndoRedoOperation<object>(x => UndoRedoHelper.SetModel(vm, buf, undoRedoManager, iObjectCopier)), null, "");
            vm.SetModel(model);
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ExecuteUndo(object source)
        {
            var undoRedoManagers = GetManagersFromTree(source).ToList();

            if (undoRedoManagers.Count == 0)
                return;

            // This check keeps the First call below from throwing when no manager has work.
            if (undoRedoManagers.All(x => !x.HasUndoOperations))
                return;

            if (undoRedoManagers.Count == 1)
                undoRedoManagers[0].Undo();
            else
                undoRedoManagers.First(x => x.HasUndoOperations).Undo();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ExecuteRedo(object source)
        {
            var undoRedoManagers = GetManagersFromTree(source).ToList();

            if (undoRedoManagers.Count == 0)
                return;

            if (undoRedoManagers.All(x => !x.HasRedoOperations))
                return;

            if (undoRedoManagers.Count == 1)
                undoRedoManagers[0].Redo();
            else
                undoRedoManagers.First(x => x.HasRedoOperations).Redo();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<UndoRedoManager> GetManagersFromTree(object source)
        {
            if (source is IUndoRedoScope)
                yield return source.Cast<IUndoRedoScope>().UndoRedoManager;

            // A source that is not IHasParent gives null here, and the loop is skipped.
            object parent = source as IHasParent;

            while (parent is IHasParent)
            {
                // The walk goes up one level per pass and stops after the first ancestor that is
                // not IHasParent.
                parent = parent.Cast<IHasParent>().Parent;

                if (parent is IUndoRedoScope)
                    yield return parent.Cast<IUndoRedoScope>().UndoRedoManager;
            }
        }
    }
}
