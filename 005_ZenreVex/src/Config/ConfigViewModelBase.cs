/*
 * Gives config view models a change-tracked snapshot of their model. The snapshot is a clone taken
 * at construction and refreshed whenever a SingletonChanged<T> event for the type is published.
 * Saving compares it with the current model, and resetting replaces the model with a default
 * instance.
 */
using System;
using System.Windows.Input;
using Common;
using Common.CompositeEvents;
using ZenreVex.Common;
using KellermanSoftware.CompareNetObjects;

namespace ZenreVex.Config
{
    public abstract class ConfigViewModelBase<T> : ViewModelBase<T> where T : SingleFileObject<T>, ICloneable<T>, new()
    {
        protected T InitialModel;

        protected ConfigViewModelBase(T model, bool setModel = true, object parent = null) : base(model, setModel, parent)
        {
            InitialModel = model.Clone();
            // Keeps the baseline in step when the singleton is replaced elsewhere, so later
            // comparisons measure against the new values.
            Workflow.EventAggregator.GetEvent<SingletonChanged<T>>().Subscribe(x=>InitialModel = x.Clone());
        }

        public virtual bool SaveIfChanged()
        {
            var thisModel = GetModel();
            // Save runs only when the deep comparison finds a difference, and the return value
            // tells the caller whether it did.
            var isChanged = CompareHelper.Compare(InitialModel, thisModel).AreEqual == false;

            if (isChanged)
                thisModel.Save();

            return isChanged;
        }

        public ComparisonResult CompareIfChanged()
        {
            var thisModel = GetModel();
            return CompareHelper.Compare(InitialModel, thisModel);
        }

        public ICommand ResetToDefaultCommand
        {
            // Each read builds a new RelayCommand.
            get { return new RelayCommand(ResetToDefaultExecute); }
        }

        public void ResetToDefaultExecute()
        {
            // Only a Yes answer resets; No and Cancel leave the model unchanged.
            if (Workflow.Get<IMessageDialogService>().ShowYesNoCancelDialog(Properties.Common.AreYouSure) == System.Windows.MessageBoxResult.Yes)
                ResetToDefault();
        }

        public void ResetToDefault()
        {
            // Types implementing IHasDefault<T> supply their own default. Others fall back to a
            // fresh instance with field initializers, which the new() constraint guarantees can be
            // built.
            if (InitialModel is IHasDefault<T>)
                SetModel(InitialModel.Cast<IHasDefault<T>>().Default());
            else
                SetModel((T) Activator.CreateInstance(typeof(T)));
        }
    }
}
