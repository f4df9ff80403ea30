using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Common;
using Common.ObjectCopier;
using ZenreVex.Common.UndoRedo.Zenmenia;

namespace ZenreVex.Common
{
    /// <summary>
    /// Editable list: one view model per model item, with add, remove, copy and paste. With an
    /// UndoRedoManager every insert and removal can be undone. View models come from the given
    /// constructor, or else from the view model's (model, setModel, parent) constructor.
    /// </summary>
    public class ListViewModel<TModel, TViewModel> : ViewModelBase<List<TModel>> where TViewModel : ViewModelBase<TModel>
    {
        private readonly Func<TModel, TViewModel> createViewModelConstructor;
        private ObservableCollection<TViewModel> items = new ObservableCollection<TViewModel>();
        private TViewModel selectedItem;

        public ListViewModel()
        {
            InitializeCommands();
        }

        /// <summary>
        /// The base does not set the model: SetModel needs the constructor assigned first.
        /// </summary>
        public ListViewModel(List<TModel> model, UndoRedoManager undoRedoManager = null, Func<TModel, TViewModel> createViewModelConstructor = null)
            : base(model, false)
        {
            UndoRedoManager = undoRedoManager;
            this.createViewModelConstructor = createViewModelConstructor;
            InitializeCommands();
            SetModel(model);
        }

        public UndoRedoManager UndoRedoManager { get; set; }

        public ObservableCollection<TViewModel> Items
        {
            get => items;
            set
            {
                items = value;
                RaisePropertyChanged(nameof(Items));
            }
        }

        public TViewModel SelectedItem
        {
            get => selectedItem;
            set
            {
                selectedItem = value;
                RaisePropertyChanged(nameof(SelectedItem));
            }
        }

        public ICommand AddNewItemCommand { get; private set; }

        public RelayCommand<TViewModel> RemoveItemCommand { get; private set; }

        public RelayCommand<TViewModel> CopyCommand { get; private set; }

        public RelayCommand<TViewModel> PasteCommand { get; private set; }

        private void InitializeCommands()
        {
            AddNewItemCommand = new RelayCommand(OnAddNewItemExecute, AddNewItemCanExecute);
            RemoveItemCommand = new RelayCommand<TViewModel>(RemoveItem, x => x != null);
            CopyCommand = new RelayCommand<TViewModel>(CopyExecute, x => x != null);
            PasteCommand = new RelayCommand<TViewModel>(PasteExecute, x => Buffer.HasData<List<TModel>>());
        }

        public override void SetModel(List<TModel> model)
        {
            Items = new ObservableCollection<TViewModel>(model.Select(CreateViewModelInstance));
        }

        /// <summary>
        /// A new list in the current order; the given list is left as it is.
        /// </summary>
        public override List<TModel> GetModel(List<TModel> model)
        {
            return Items.Select(x => x.GetModel()).ToList();
        }

        public virtual TViewModel CreateViewModelInstance(TModel model)
        {
            if (createViewModelConstructor != null)
                return createViewModelConstructor(model);

            return (TViewModel)Activator.CreateInstance(typeof(TViewModel), model, true, this);
        }

        public virtual TModel CreateNewItemModel()
        {
            return (TModel)Activator.CreateInstance(typeof(TModel));
        }

        public virtual void OnAddNewItemExecute()
        {
            var item = CreateViewModelInstance(CreateNewItemModel());
            AddItem(item);
            SelectedItem = item;
        }

        public virtual bool AddNewItemCanExecute()
        {
            return true;
        }

        public void AddItem(TViewModel item)
        {
            InsertItem(item, Items.Count);
        }

        public virtual void InsertItem(TViewModel item, int index)
        {
            UndoRedoManager?.Push(x => x.RemoveItem(item), this, "ListViewModel.InsertItem");
            Items.Insert(index, item);
        }

        /// <summary>
        /// An item not in the list is ignored. Undo puts it back at the same position.
        /// </summary>
        public virtual void RemoveItem(TViewModel itemToRemove)
        {
            var index = Items.IndexOf(itemToRemove);
            if (index < 0)
                return;

            UndoRedoManager?.Push(x => x.InsertItem(itemToRemove, index), this, "ListViewModel.RemoveItem");
            Items.RemoveAt(index);
        }

        public virtual void CopyExecute(TViewModel source)
        {
            Buffer.SetData(new List<TModel> { Clone(source.GetModel()) });
        }

        /// <summary>
        /// Copies of the buffered items go right after source, or at the end when source is null;
        /// the whole paste is one undo step.
        /// </summary>
        public virtual void PasteExecute(TViewModel source)
        {
            var models = Buffer.GetData<List<TModel>>();
            if (models == null)
                return;

            var index = source != null ? Items.IndexOf(source) : Items.Count - 1;

            using (new UndoTransaction(UndoRedoManager, "ListViewModel.PasteExecute"))
            {
                foreach (var model in models)
                {
                    index++;
                    InsertItem(CreateViewModelInstance(Clone(model)), index);
                }
            }
        }

        private static TModel Clone(TModel model)
        {
            var copier = ObjectCopierHelper.GetCopier(typeof(TModel));
            return copier != null ? copier.Clone(model) : model;
        }
    }
}
