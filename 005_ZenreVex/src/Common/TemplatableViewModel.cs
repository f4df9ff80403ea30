using System;
using Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.Common
{
    /// <summary>
    /// View model of a Templatable value (a value that either follows a saved Template or holds a
    /// custom copy of its own). Value is a view model of the value currently in effect: the
    /// template's value when TemplateId names an existing template, else the custom value. Value is
    /// always built on a copy, so editing it never changes the template entity itself.
    /// </summary>
    public class TemplatableViewModel<T, TViewModel> : ViewModelBase<Templatable<T>>
        where T : class
        where TViewModel : ViewModelBase<T>
    {
        private readonly Func<T, TViewModel> _viewModelConstructor;
        private readonly UndoRedoManager _undoRedoManager;

        private int _templateId;
        private T _customValue;
        private TViewModel _value;

        /// <summary>
        /// Raised with the new Value whenever Value is replaced, or (for value view models that
        /// report edits through IHasChangedEvent) whenever the value is edited.
        /// </summary>
        public event Action<TViewModel> ValueChanged;

        /// <summary>
        /// Throws InvalidOperationException when the model holds no usable value (no custom value
        /// and no existing template); callers fall back to a default then.
        /// </summary>
        public TemplatableViewModel(Templatable<T> model, Func<T, TViewModel> viewModelConstructor,
            UndoRedoManager undoRedoManager = null, object parent = null)
            : base(model, false, parent)
        {
            _viewModelConstructor = viewModelConstructor ?? throw new ArgumentNullException(nameof(viewModelConstructor));
            _undoRedoManager = undoRedoManager;
            SetModel(model);
        }

        public TViewModel Value
        {
            get => _value;
            private set
            {
                if (_value is IHasChangedEvent<TViewModel> oldValue)
                    oldValue.Changed -= OnValueEdited;

                _value = value;

                if (_value is IHasChangedEvent<TViewModel> newValue)
                    newValue.Changed += OnValueEdited;

                RaisePropertyChanged(nameof(Value));
                ValueChanged?.Invoke(_value);
            }
        }

        /// <summary>
        /// Id of the followed template; 0 for a custom value.
        /// </summary>
        public int TemplateId
        {
            get => _templateId;
            private set
            {
                _templateId = value;
                RaisePropertyChanged(nameof(TemplateId));
                RaisePropertyChanged(nameof(IsTemplated));
                RaisePropertyChanged(nameof(Template));
                RaisePropertyChanged(nameof(TemplateName));
            }
        }

        public bool IsTemplated => TemplateId != 0;

        /// <summary>
        /// The followed template entity, or null for a custom value or a template that no longer
        /// exists.
        /// </summary>
        public Template<T> Template => TemplateId == 0 ? null : TemplateId.GetEntity<Template<T>>();

        public string TemplateName => Template?.Name;

        public override void SetModel(Templatable<T> model)
        {
            if (model == null)
                throw new InvalidOperationException("No " + typeof(T).Name + " value is given.");

            SetState(model.TemplateId, model.CustomValue);
        }

        public override Templatable<T> GetModel(Templatable<T> model)
        {
            model = model ?? new Templatable<T>();
            model.TemplateId = TemplateId;
            model.CustomValue = TemplateId == 0 && Value != null ? Value.GetModel().CloneByProto() : _customValue;
            return model;
        }

        /// <summary>
        /// A new Templatable holding the current state, or null when there is nothing to store
        /// (no template and no custom value).
        /// </summary>
        public Templatable<T> GetModelOrNull()
        {
            var model = GetModel(new Templatable<T>());
            return model.IsValid() || model.CustomValue != null ? model : null;
        }

        /// <summary>
        /// Makes the value follow the template when one is given, else take a copy of
        /// customValue; the previous state is pushed to the undo manager first, so one undo gives
        /// it back.
        /// </summary>
        public void SetValuesUndoable(T customValue, Template<T> template)
        {
            if (template != null)
                SetStateUndoable(template.Id, customValue ?? template.Value);
            else if (customValue != null)
                SetStateUndoable(0, customValue);
        }

        private void SetStateUndoable(int templateId, T customValue)
        {
            if (_undoRedoManager != null)
            {
                var oldTemplateId = TemplateId;
                var oldCustomValue = GetModel(new Templatable<T>()).CustomValue;
                _undoRedoManager.Push(x => x.SetStateUndoable(oldTemplateId, oldCustomValue), this,
                    "TemplatableViewModel.SetValues");
            }

            SetState(templateId, customValue);
            Model = GetModel(new Templatable<T>());
        }

        private void SetState(int templateId, T customValue)
        {
            var state = new Templatable<T> { TemplateId = templateId, CustomValue = customValue };
            var value = state.Value;
            if (value == null)
                throw new InvalidOperationException("The " + typeof(T).Name + " value can't be found (template id " + templateId + ").");

            _customValue = customValue?.CloneByProto();
            TemplateId = templateId != 0 && templateId.IsValidEntityId<Template<T>>() ? templateId : 0;
            if (TemplateId == 0 && _customValue == null)
                _customValue = value.CloneByProto();

            Value = _viewModelConstructor(value.CloneByProto());
        }

        /// <summary>
        /// Editing the value of a templated cell turns it into a custom value, so the template
        /// itself stays untouched.
        /// </summary>
        private void OnValueEdited(TViewModel value)
        {
            if (TemplateId != 0)
            {
                _templateId = 0;
                RaisePropertyChanged(nameof(TemplateId));
                RaisePropertyChanged(nameof(IsTemplated));
                RaisePropertyChanged(nameof(Template));
                RaisePropertyChanged(nameof(TemplateName));
            }

            ValueChanged?.Invoke(value);
        }
    }
}
