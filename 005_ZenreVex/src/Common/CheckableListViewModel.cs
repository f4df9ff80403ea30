/*
 * Presents a fixed list of all possible values as checkable items, with the checked subset serving
 * as the model. SetModel rebuilds the items from allItems, checks those the given list contains,
 * and wires each item so that toggling it recomputes SelectionContent and IsAllItemsSelected from
 * the current checked subset. GetModel reads the model back by filtering the checked items, so the
 * result follows allItems order.
 */
using Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.Common
{
    public class CheckableListViewModel<T> : ViewModelBase<List<T>>
    {
        public List<CheckableItem<T>> Items { get; set; }

        private readonly List<T> allItems;

        private readonly Func<List<T>, object> getSelectionContent;

        public CheckableListViewModel(List<T> model, List<T> allItems, Func<List<T>, object> getSelectionContent, bool setModel = true, object parent = null) : base(model, false, parent)
        {
            this.allItems = allItems;
            this.getSelectionContent = getSelectionContent;

            // Items are built here, after allItems and getSelectionContent are stored, because
            // SetModel uses both.
            SetModel(model);
        }

        public override void SetModel(List<T> model)
        {
            Items = allItems.Select(x =>
            {
                // IsChecked is set in the initializer before the handler is attached, so building
                // the list raises no change events.
                var item = new CheckableItem<T>
                           {
                               IsChecked = model.Contains(x),
                               Item = x
                           };
                item.IsCheckedChanged += delegate
                {
                    SelectionContent = getSelectionContent(GetModel());
                    IsAllItemsSelected = GetModel().Count == allItems.Count;
                };
                return item;
            }).ToList();

            SelectionContent = getSelectionContent(model);

            // Only counts are compared: with five values in allItems and all five in model this is
            // true, and with three it is false.
            IsAllItemsSelected = model.Count == allItems.Count;
        }

        public override List<T> GetModel(List<T> model)
        {
            return Items.Where(x => x.IsChecked).Select(x => x.Item).ToList();
        }

        private object selectionContent;
        /// <summary>
        /// Do not set it manually
        /// </summary>
        public object SelectionContent
        {
            get { return selectionContent; }
            set
            {
                selectionContent = value;
                RaisePropertyChanged("SelectionContent");
            }
        }

        private bool isAllItemsSelected;
        /// <summary>
        /// Do not set it manually
        /// </summary>
        public bool IsAllItemsSelected
        {
            get { return isAllItemsSelected; }
            set
            {
                isAllItemsSelected = value;
                RaisePropertyChanged("IsAllItemsSelected");
            }
        }
    }
}
