/*
 * Backs the marked hands window. It loads the marked hands from the provider and keeps the shown
 * list in step with HandMarked and HandUnmarked events. It also offers an undo that marks the most
 * recently unmarked hand again. Hands are matched by GameNumber and Room, not by reference.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Common;
using ZenreVex.DataView;
using ZenreVex.DataView.HandList;
using ZenreVex.Database;
using ZenreVex.ParseAndProcess;
using Microsoft.Practices.Prism.Events;

namespace ZenreVex.MarkedHands
{
    public class MarkedHandsWindowViewModel : ObservableObject
    {
        private readonly IMarkedHandsProvider _markedHandsProvider;
        /// <summary>
        /// Undo stack of hands unmarked while this view model lives; Undo takes its last entry.
        /// </summary>
        private readonly List<Hand> _unmarkedHands = new List<Hand>();
        private HandViewCollection _markedHands;

        /// <summary>
        /// Lists the marked hands and follows marks and unmarks made anywhere while it lives.
        /// </summary>
        public MarkedHandsWindowViewModel()
        {
            _markedHandsProvider = Workflow.Get<IMarkedHandsProvider>();

            MarkedHands = new HandViewCollection( _markedHandsProvider.GetMarkedHands()
                .Select( hand => HandViewProps.Create( hand )
                    .Player( hand.HeroPlayerByConfig?.Nickname )
                    .IsMarkedHandsList.Build() )
                .ToList() );

            Workflow.EventAggregator.GetEvent<HandMarked>().Subscribe( HandMarked );
            Workflow.EventAggregator.GetEvent<HandUnmarked>().Subscribe( HandUnmarked );
        }

        private void HandMarked( Hand hand )
        {
            // A hand marked again leaves the undo stack in every copy, so undo cannot mark it a
            // second time.
            _unmarkedHands.RemoveAll( x => x.GameNumber == hand.GameNumber && x.Room == hand.Room );

            // Newly marked hands go to the top of the list.
            MarkedHands.Insert( 0, HandViewProps.Create( hand )
                .Player( hand.HeroPlayerByConfig?.Nickname )
                .IsMarkedHandsList.Build() );
        }

        private void HandUnmarked( Hand hand )
        {
            _unmarkedHands.Add( hand );

            // Every shown entry with the same GameNumber and Room is removed, including
            // duplicates.
            MarkedHands.RemoveAll( x => x.Hand.GameNumber == hand.GameNumber && x.Hand.Room == hand.Room );
        }

        public HandViewCollection MarkedHands
        {
            get => _markedHands;
            set
            {
                _markedHands = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// A new RelayCommand is built on each read; CanUndo keeps Last() from throwing on an empty
        /// stack.
        /// </summary>
        public ICommand UndoCommand => new RelayCommand( Undo, CanUndo );

        private void Undo()
        {
            _markedHandsProvider.Mark( _unmarkedHands.Last() );
        }

        private bool CanUndo()
        {
            return _unmarkedHands.Count > 0;
        }
    }
}
