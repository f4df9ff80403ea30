using System.Collections.Generic;
using System.Linq;
using ZenreVex.Poker;

namespace ZenreVex.Common.RoomsDialog
{
    /// <summary>
    /// Rooms to tick in a list of every room; the model is the ticked rooms.
    /// </summary>
    public class RoomsDialogViewModel : CheckableListViewModel<Rooms>
    {
        public RoomsDialogViewModel(List<Rooms> selectedRooms)
            : base(selectedRooms, RoomsHelper.AllRooms.ToList(), GetSelectionContent)
        {
            Items.ForEach(x => x.IsCheckedChanged += delegate { WasSelectionChanged = true; });
        }

        /// <summary>
        /// A room was ticked or unticked since the dialog was built.
        /// </summary>
        public bool WasSelectionChanged { get; private set; }

        private static object GetSelectionContent(List<Rooms> rooms)
        {
            return rooms.Count == RoomsHelper.RoomsCount ? "All rooms" : string.Join(", ", rooms);
        }
    }
}
