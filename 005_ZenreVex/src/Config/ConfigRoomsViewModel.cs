/*
 * Adapts ConfigRooms for editing. SetModel sorts the room options in descending order using
 * RoomsPriorityComparer and wraps them in a RoomsOptionsListViewModel. GetModel writes that list's
 * models back onto the given ConfigRooms and returns it.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Poker;

namespace ZenreVex.Config
{
    public class ConfigRoomsViewModel: ConfigViewModelBase<ConfigRooms>
    {
        public ConfigRoomsViewModel(ConfigRooms model, bool setModel = true, object parent = null)
            : base(model, setModel, parent)
        {
        }

        public override void SetModel(ConfigRooms model)
        {
            var roomOptions = model.RoomsOptions.SortByDesc(x => x.Room, new RoomsPriorityComparer());
            RoomsOptions = new RoomsOptionsListViewModel(roomOptions);
        }

        public override ConfigRooms GetModel(ConfigRooms model)
        {
            model.RoomsOptions = RoomsOptions.GetModel();
            return model;
        }

        private RoomsOptionsListViewModel _roomOptions;
        public RoomsOptionsListViewModel RoomsOptions 
        { 
            get { return _roomOptions; }
            set
            {
                _roomOptions = value;
                // SetModel replaces the whole list, so bindings must be told to pick up the new
                // instance.
                RaisePropertyChanged("RoomsOptions");
            }
        }
    }
}
