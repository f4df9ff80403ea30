/*
 * Edits two notes-icon settings of a ConfigNotesIcon model: whether to show only with a showdown,
 * and a minimum pot size. SetModel copies both into bindable properties, and GetModel writes them
 * back to the given instance.
 */
using Common;

namespace ZenreVex.Config
{
	public class ConfigNotesIconViewModel : ConfigViewModelBase<ConfigNotesIcon>
	{
		private bool _toShowOnlyWithShowdown;

		/// <summary>
		/// The pot size is passed through unchanged, with no range check, so zero or negative
		/// values reach the model.
		/// </summary>
		private double _minPotSizeToShowInBB;

		public bool ToShowOnlyWithShowdown
		{
			get
			{
				return this._toShowOnlyWithShowdown;
			}
			set
			{
				this._toShowOnlyWithShowdown = value;
				base.RaisePropertyChanged("ToShowOnlyWithShowdown");
			}
		}

		public double MinPotSizeToShowInBB
		{
			get
			{
				return this._minPotSizeToShowInBB;
			}
			set
			{
				this._minPotSizeToShowInBB = value;
				base.RaisePropertyChanged("MinPotSizeToShowInBB");
			}
		}

		public ConfigNotesIconViewModel(ConfigNotesIcon model, bool setModel = true, object parent = null) : base(model, setModel, parent)
		{
		}

		public override void SetModel(ConfigNotesIcon model)
		{
			this.ToShowOnlyWithShowdown = model.ToShowOnlyWithShowdown;
			this.MinPotSizeToShowInBB = model.MinPotSizeToShowInBB;
		}

		public override ConfigNotesIcon GetModel(ConfigNotesIcon model)
		{
			model.ToShowOnlyWithShowdown = this.ToShowOnlyWithShowdown;
			model.MinPotSizeToShowInBB = this.MinPotSizeToShowInBB;
			return model;
		}
	}
}
