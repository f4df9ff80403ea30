/*
 * Room options list for the editor. Removing PokerStars also sets a shared flag that changes how
 * ConfigRooms.Load fills in missing rooms.
 */
using System.Collections.Generic;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;

namespace ZenreVex.Config
{
    public class RoomsOptionsListViewModel : ListViewModel<RoomOptions, RoomOptionsViewModel>
    {
        public RoomsOptionsListViewModel(List<RoomOptions> model, UndoRedoManager undoRedoManager = null) : base(model, undoRedoManager)
        {
        }

        public override void RemoveItem(RoomOptionsViewModel itemToRemove)
        {
            // Once IsAware is true, ConfigRooms.Load no longer re-adds PokerStars or Pacific when
            // they are missing.
            if (itemToRemove.Room == Poker.Rooms.PokerStars)
            {
                ConfigRoomsRestrictions.IsAware = true;
            }
            base.RemoveItem(itemToRemove);
        }
    }
}
