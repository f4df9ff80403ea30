/*
 * Wraps a named Template whose value is edited by a nested view model built from the supplied
 * delegate. The whole template is saved to the Template repository whenever the nested view model
 * raises Changed or Name changes. Switching IsInEditMode on through EnableEditModeCommand does not
 * save.
 */
using System;
using System.Windows.Input;
using Common;

namespace ZenreVex.Common
{
    public class TemplateViewModel<T, TViewModel> : ViewModelBase<Model.Template<T>>, IHasChangedEvent<TViewModel> where TViewModel : ViewModelBase<T>, IHasChangedEvent<TViewModel>
    {
        public event Action<TViewModel> Changed;

        public TemplateViewModel(Model.Template<T> model, Func<T, TViewModel> viewModelConstructor)
            : base(model, false)
        {
            this.viewModelConstructor = viewModelConstructor;
            SetModel(model);
            // The handler is subscribed after SetModel, so assigning Name during construction does
            // not trigger a save.
            PropertyChanged += TemplateViewModel_PropertyChanged;
        }

        public override void SetModel(Model.Template<T> model)
        {
            this.Value = viewModelConstructor(model.Value);
            // Each SetModel creates a fresh nested view model and subscribes to its Changed event.
            Value.Changed += value_Changed;
            this.Name = model.Name;
        }

        void value_Changed(TViewModel obj)
        {
            // Saves the template rebuilt by GetModel from the current Name and nested value.
            Workflow.Get<Repository<Model.Template<T>>>().SaveObject(GetModel());
        }

        public override Model.Template<T> GetModel(Model.Template<T> model)
        {
            model.Value = Value.GetModel();
            model.Name = Name;
            return model;
        }

        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                this.name = value;
                RaisePropertyChanged("Name");
            }
        }

        public bool IsInEditMode
        {
            get
            {
                return isInEditMode;
            }
            set
            {
                this.isInEditMode = value;
                RaisePropertyChanged("IsInEditMode");
            }
        }

        public TViewModel Value
        {
            get
            {
                return valueViewModel;
            }
            set
            {
                this.valueViewModel = value;
                RaisePropertyChanged("Value");
            }
        }

        private readonly Func<T, TViewModel> viewModelConstructor;
        private string name;
        private bool isInEditMode;
        private TViewModel valueViewModel;

        void TemplateViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only Name triggers a save here. Value and IsInEditMode notifications are ignored.
            if (e.PropertyName != "Name") return;
            Workflow.Get<Repository<Model.Template<T>>>().SaveObject(GetModel());
        }

        public ICommand EnableEditModeCommand
        {
            get { return new RelayCommand(() => { IsInEditMode = true; }); }
        }
    }
}
