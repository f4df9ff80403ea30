/*
 * Holds a thumb's index as an observable property and raises a change notification on every set,
 * even when the value is unchanged.
 */
using System;
using System.Runtime.CompilerServices;
using Common;

namespace ZenreVex.PopupHudEditor
{
    public class StatsTableThumbViewModel : ObservableObject
    {
        private int _Index;
        public int Index 
        { 
            set { _Index = value; RaisePropertyChanged("Index"); } 
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _Index; } 
        }
    }
}
