/*
 * Wraps a value with a checked flag and raises IsCheckedChanged, passing the wrapper itself, only
 * when the flag really changes.
 */
using System;
using Common;

namespace ZenreVex.Common
{
    public class CheckableItem<T>
    {
        public event Action<CheckableItem<T>> IsCheckedChanged;

        private bool isChecked;
        public bool IsChecked
        {
            get
            {
                return isChecked;
            }
            set
            {
                if (isChecked == value) return;

                isChecked = value;
                // Copying the delegate first keeps the null check and the call on the same
                // instance.
                var h = IsCheckedChanged;
                if (h != null) h(this);
            }
        }
        public T Item { get; set; }
    }
}
