using System;
using System.Collections.ObjectModel;
using System.Linq;
using Common;

namespace ZenreVex.Common
{
    /// <summary>
    /// Keeps one view model per model shown so far, so switching back to a model reuses its view
    /// model with its unsaved edits. Changing the selection publishes
    /// SelectedItemChangedInItemsPool.
    /// </summary>
    public class ViewModelsPool<TModel, TViewModel> : ObservableObject where TViewModel : ViewModelBase<TModel>
    {
        private readonly Func<TModel, TViewModel> viewModelConstructor;
        private TViewModel selectedItem;

        public ViewModelsPool(Func<TModel, TViewModel> viewModelConstructor)
        {
            this.viewModelConstructor = viewModelConstructor;
        }

        public ObservableCollection<TViewModel> Items { get; } = new ObservableCollection<TViewModel>();

        public TViewModel SelectedItem
        {
            get => selectedItem;
            set
            {
                if (ReferenceEquals(selectedItem, value))
                    return;

                selectedItem = value;
                RaisePropertyChanged(nameof(SelectedItem));
                Workflow.EventAggregator.GetEvent<SelectedItemChangedInItemsPool<TViewModel>>().Publish(value);
            }
        }

        /// <summary>
        /// Selects the view model of the model, building it on first use; a null model clears the
        /// selection.
        /// </summary>
        public void SelectModel(TModel model)
        {
            SelectedItem = model == null ? null : GetViewModel(model);
        }

        private TViewModel GetViewModel(TModel model)
        {
            var viewModel = Items.FirstOrDefault(x => ReferenceEquals(x.Model, model));

            if (viewModel == null)
            {
                viewModel = viewModelConstructor(model);
                Items.Add(viewModel);
            }

            return viewModel;
        }
    }
}
