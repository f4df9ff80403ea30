using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Common;
using ZenreVex.Model;

namespace ZenreVex.Common
{
    /// <summary>
    /// Dialog that applies a value of type T (font, cell background, border...) to the editor's
    /// selection: either a custom value edited in the dialog or one of the saved templates
    /// (Template&lt;T&gt; entities of Repository&lt;Template&lt;T&gt;&gt;). The choice goes to the
    /// observer; the dialog can also save the custom value as a new template and delete templates.
    /// </summary>
    public class TemplatableEntityDialogViewModel<T, TViewModel> : ObservableObject
        where T : class, new()
        where TViewModel : ViewModelBase<T>, IHasChangedEvent<TViewModel>
    {
        private readonly ITemplatedEntityDialogObserver<T> _observer;
        private readonly Func<T, TViewModel> _viewModelConstructor;

        private TViewModel _customEntity;
        private Template<T> _selectedTemplate;
        private bool _isTemplateMode;
        private bool _isOpen;
        private string _newTemplateName;

        /// <param name="lastCustomValue">Custom value shown first (a new T when null).</param>
        /// <param name="lastTemplateId">Template selected first, if it still exists.</param>
        /// <param name="isLastTemplated">Opens on the templates rather than the custom value.</param>
        public TemplatableEntityDialogViewModel(ITemplatedEntityDialogObserver<T> observer,
            Func<T, TViewModel> viewModelConstructor, T lastCustomValue = null, int lastTemplateId = 0,
            bool isLastTemplated = false)
        {
            _observer = observer ?? throw new ArgumentNullException(nameof(observer));
            _viewModelConstructor = viewModelConstructor ?? throw new ArgumentNullException(nameof(viewModelConstructor));

            Templates = new ObservableCollection<Template<T>>(Repository.ListObjects.Where(x => !x.IsHiddenInEditor).OrderBy(x => x.Name));
            CustomEntity = _viewModelConstructor((lastCustomValue ?? new T()).CloneByProto());
            SelectedTemplate = Templates.FirstOrDefault(x => x.Id == lastTemplateId) ?? Templates.FirstOrDefault();
            IsTemplateMode = isLastTemplated && SelectedTemplate != null;

            ApplyCommand = new RelayCommand(ApplyExecute, ApplyCanExecute);
            ApplyCustomEntityCommand = new RelayCommand(ApplyCustomEntityExecute);
            ApplyTemplateCommand = new RelayCommand(ApplyTemplateExecute, () => SelectedTemplate != null);
            SaveAsTemplateCommand = new RelayCommand(() => SaveAsTemplateExecute());
            DeleteTemplateCommand = new RelayCommand(DeleteTemplateExecute, () => SelectedTemplate != null && !SelectedTemplate.IsLocked);
            OpenCommand = new RelayCommand(() => IsOpen = true);
            CloseCommand = new RelayCommand(() => IsOpen = false);
        }

        private static Repository<Template<T>> Repository => Workflow.Get<Repository<Template<T>>>();

        public ObservableCollection<Template<T>> Templates { get; }

        /// <summary>
        /// The custom value being edited.
        /// </summary>
        public TViewModel CustomEntity
        {
            get => _customEntity;
            set
            {
                _customEntity = value;
                RaisePropertyChanged(nameof(CustomEntity));
            }
        }

        public Template<T> SelectedTemplate
        {
            get => _selectedTemplate;
            set
            {
                _selectedTemplate = value;
                RaisePropertyChanged(nameof(SelectedTemplate));
                SelectedTemplateEditor = value == null ? null : new TemplateViewModel<T, TViewModel>(value, _viewModelConstructor);
                RaisePropertyChanged(nameof(SelectedTemplateEditor));
            }
        }

        /// <summary>
        /// The selected template, renamed in place (its EnableEditModeCommand); null with none.
        /// </summary>
        public TemplateViewModel<T, TViewModel> SelectedTemplateEditor { get; private set; }

        /// <summary>
        /// True when Apply applies the selected template, false when it applies the custom value.
        /// </summary>
        public bool IsTemplateMode
        {
            get => _isTemplateMode;
            set
            {
                _isTemplateMode = value;
                RaisePropertyChanged(nameof(IsTemplateMode));
            }
        }

        public bool IsOpen
        {
            get => _isOpen;
            set
            {
                _isOpen = value;
                RaisePropertyChanged(nameof(IsOpen));
            }
        }

        /// <summary>
        /// Name for the next template saved from the custom value; a unique name is made up when
        /// empty.
        /// </summary>
        public string NewTemplateName
        {
            get => _newTemplateName;
            set
            {
                _newTemplateName = value;
                RaisePropertyChanged(nameof(NewTemplateName));
            }
        }

        public ICommand ApplyCommand { get; }

        public ICommand ApplyCustomEntityCommand { get; }

        public ICommand ApplyTemplateCommand { get; }

        public ICommand SaveAsTemplateCommand { get; }

        public ICommand DeleteTemplateCommand { get; }

        public ICommand OpenCommand { get; }

        public ICommand CloseCommand { get; }

        public T GetCustomEntity()
        {
            return CustomEntity.GetModel().CloneByProto();
        }

        private bool ApplyCanExecute()
        {
            return !IsTemplateMode || SelectedTemplate != null;
        }

        private void ApplyExecute()
        {
            if (IsTemplateMode)
                ApplyTemplateExecute();
            else
                ApplyCustomEntityExecute();
        }

        private void ApplyCustomEntityExecute()
        {
            _observer.OnApplyCustomEntityExecute(GetCustomEntity());
        }

        private void ApplyTemplateExecute()
        {
            if (SelectedTemplate != null)
                _observer.OnApplyTemplateExecute(SelectedTemplate);
        }

        /// <summary>
        /// Saves the custom value as a new template (to its own file) and selects it.
        /// </summary>
        public Template<T> SaveAsTemplateExecute()
        {
            var name = string.IsNullOrWhiteSpace(NewTemplateName)
                ? MultiEntityHelper.CreateNewUniqueName<Template<T>>(typeof(T).Name)
                : NewTemplateName.Trim();

            var template = new Factory<Template<T>>().CreateObject(new Template<T>(name, GetCustomEntity()));
            Templates.Add(template);
            SelectedTemplate = template;
            NewTemplateName = null;
            return template;
        }

        private void DeleteTemplateExecute()
        {
            var template = SelectedTemplate;
            if (template == null || template.IsLocked)
                return;

            Repository.RemoveAndDeleteObject(template);
            Templates.Remove(template);
            SelectedTemplate = Templates.FirstOrDefault();
            if (SelectedTemplate == null)
                IsTemplateMode = false;
        }
    }
}
