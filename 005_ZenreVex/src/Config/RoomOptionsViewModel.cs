/*
 * Presents one poker room's settings. SetModel derives the display name, HUD support flags and
 * download links for converters and side software from the room, and copies the hero name, seat
 * choices and time shift. GetModel writes back only the hero name, seat options and time shift.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Common;
using ZenreVex.Hud;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Config
{
	public class RoomOptionsViewModel : ViewModelBase<RoomOptions>
	{
		public RoomOptionsViewModel(RoomOptions model, bool setModel = true, object parent = null) : base(model, setModel, parent)
		{
		}

		public override void SetModel(RoomOptions model)
		{
			Room = model.Room;
			RoomName = model.Room.FullName();

			// For this room only the dynamic HUD flag is set. The converter and side software
			// lists are not filled, and both requirement flags keep their current values.
			if (Room == Rooms.PokerMaster)
			{
				SupportsDynamicHUD = true;
			}
			else
			{
				// Links follow the interface language: the Russian link when the language is
				// Russian, otherwise the English one.
				this.Converters = model.Room.HhConverters().Select(x => new ExternalSoftwareViewModel(x.Name(), ConfigLanguage.I.Language == Common.Languages.Русский ? x.DownloadLinkRu() : x.DownloadLinkEn())).ToList();
				this.SideSoftwares = model.Room.IntegratedSideSoftwares().ToList(x => new ExternalSoftwareViewModel(x.ToString(), ConfigLanguage.I.Language == Common.Languages.Русский ? x.DownloadUrlRu() : x.DownloadUrlEn()));

				this.SupportsDynamicHUD = model.Room.IsOwnInjectionSupported() || model.Room.IntegratedSideSoftwares().Count > 0;
				// Side software is required only when the HUD depends on it, that is, when the
				// room has integrated side software but no own injection.
				this.RequiresSideSoftware = this.SupportsDynamicHUD && !model.Room.IsOwnInjectionSupported();
				this.RequiresConverter = !model.Room.IsSupported();
			}

			this.HeroName = model.HeroName;
			this.SeatOptions = model.SeatOptions.Select(x => new PreferedSeatOptionViewModel(x)).ToObservableCollection();

			TimeZoneShiftHours = model.CustomTimeZoneShiftHrs ?? TimeShiftHelper.GetDefaultTimeShift(model.Room);
		}

		public override RoomOptions GetModel(RoomOptions model)
		{
			// Blank or whitespace-only names become null, and other names are trimmed, so "  hero1
			// " is stored as "hero1".
			model.HeroName = string.IsNullOrWhiteSpace(this.HeroName) ? null : this.HeroName.Trim();
			model.SeatOptions = this.SeatOptions.Select(x => x.GetModel()).ToList();
			// A shift equal to the room's default is stored as null, so the room keeps following
			// the default. For example, with a default of 2, choosing 2 stores null and choosing 5
			// stores 5.
			model.CustomTimeZoneShiftHrs = this.TimeZoneShiftHours == TimeShiftHelper.GetDefaultTimeShift(model.Room) ? (int?)null : this.TimeZoneShiftHours;

			return model;
		}

		#region Properties

		public Rooms Room { get; set; }

		public string RoomName { get; set; }

		public bool RequiresConverter { get; set; }

		public bool RequiresSideSoftware { get; set; }

		public bool SupportsDynamicHUD { get; set; }

		public List<ExternalSoftwareViewModel> Converters { get; set; }

		public List<ExternalSoftwareViewModel> SideSoftwares { get; set; }

		public List<int> AvailableTimeZones { get; set; }

		public ObservableCollection<PreferedSeatOptionViewModel> SeatOptions
		{
			get { return seatOptions; }
			set
			{
				seatOptions = value;
				RaisePropertyChanged("SeatOptions");
			}
		}
		public string HeroName
		{
			get { return heroName; }
			set
			{
				heroName = value;
				RaisePropertyChanged("HeroName");
			}
		}
		public int TimeZoneShiftHours
		{
			get { return timeZoneShiftHours; }
			set
			{
				timeZoneShiftHours = value;
				RaisePropertyChanged("TimeZoneShiftHours");
			}
		}
		private ObservableCollection<PreferedSeatOptionViewModel> seatOptions;
		private string heroName;
		private int timeZoneShiftHours;
		#endregion
	}
}
