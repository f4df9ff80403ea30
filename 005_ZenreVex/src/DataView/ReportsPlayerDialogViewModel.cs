/*
 * Declares an event that carries a ReportsPlayersDialogResult to subscribers of this
 * player-selection dialog model.
 */
using Common;
using System;

namespace ZenreVex.DataView
{
    public class ReportsPlayerDialogViewModel : ObservableObject
    {
        public event Action<ReportsPlayersDialogResult> OnSelectedPlayersChanged;

        public ReportsPlayerDialogViewModel(ReportsPlayersDialogResult initialDialogResult)
        {
        }
    }
}
