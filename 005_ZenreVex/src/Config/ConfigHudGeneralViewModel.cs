/*
 * Edits the general HUD settings of a ConfigHudGeneral model: gaps, folding and locking behaviour,
 * scaling, and showdown display. SetModel copies each model value into a bindable property that
 * raises a change notification. GetModel writes the values back to the same model instance. The
 * gaps between stats are clamped to minimums only on the way back, so the view model can hold
 * smaller values while editing. MinScaleRatio maps to the model's MinHudScaleRatio; every other
 * property keeps the model's name.
 */
using System;
using System.Collections.Generic;
using Common;

namespace ZenreVex.Config
{
	public class ConfigHudGeneralViewModel : ConfigViewModelBase<ConfigHudGeneral>
	{
		public ConfigHudGeneralViewModel(ConfigHudGeneral model, bool setModel = true, object parent = null) : base(model, setModel, parent)
		{
		}

		/// <summary>
		/// SetModel does not fill this list and GetModel does not read it, and its setter raises no
		/// change notification, so a binding does not see a reassigned list.
		/// </summary>
		private List<double> _availableMinScaleRatios;

		/// <summary>
		/// Neither HUD area gap has a range check in either direction.
		/// </summary>
		private double _hudAreaGapX;

		private double _hudAreaGapY;

		private bool _hideHudIfFolded;

		private bool _isHudLocked;

		private bool _customGapBetweenStats;

		private double _gapBetweenStatsX;

		private double _gapBetweenStatsY;

		private bool _hideHudIfHeroFolded;

		private bool _enableHudScaling;

		private bool _enableHudBasedOnConvertedHh;

		private bool _updateHudOnlyOnHerosAction;

		private double _minScaleRatio;

		private bool _showLastShowdown;

		public List<double> AvailableMinScaleRatios
		{
			get
			{
				return this._availableMinScaleRatios;
			}
			set
			{
				this._availableMinScaleRatios = value;
			}
		}

		public double HudAreaGapX
		{
			get
			{
				return this._hudAreaGapX;
			}
			set
			{
				this._hudAreaGapX = value;
				base.RaisePropertyChanged("HudAreaGapX");
			}
		}

		public double HudAreaGapY
		{
			get
			{
				return this._hudAreaGapY;
			}
			set
			{
				this._hudAreaGapY = value;
				base.RaisePropertyChanged("HudAreaGapY");
			}
		}

		public bool HideHudIfFolded
		{
			get
			{
				return this._hideHudIfFolded;
			}
			set
			{
				this._hideHudIfFolded = value;
				base.RaisePropertyChanged("HideHudIfFolded");
			}
		}

		public bool IsHudLocked
		{
			get
			{
				return this._isHudLocked;
			}
			set
			{
				this._isHudLocked = value;
				base.RaisePropertyChanged("IsHudLocked");
			}
		}

		public bool CustomGapBetweenStats
		{
			get
			{
				return this._customGapBetweenStats;
			}
			set
			{
				this._customGapBetweenStats = value;
				base.RaisePropertyChanged("CustomGapBetweenStats");
			}
		}

		public double GapBetweenStatsX
		{
			get
			{
				return this._gapBetweenStatsX;
			}
			set
			{
				this._gapBetweenStatsX = value;
				base.RaisePropertyChanged("GapBetweenStatsX");
			}
		}

		public double GapBetweenStatsY
		{
			get
			{
				return this._gapBetweenStatsY;
			}
			set
			{
				this._gapBetweenStatsY = value;
				base.RaisePropertyChanged("GapBetweenStatsY");
			}
		}

		public bool HideHudIfHeroFolded
		{
			get
			{
				return this._hideHudIfHeroFolded;
			}
			set
			{
				this._hideHudIfHeroFolded = value;
				base.RaisePropertyChanged("HideHudIfHeroFolded");
			}
		}

		public bool EnableHudScaling
		{
			get
			{
				return this._enableHudScaling;
			}
			set
			{
				this._enableHudScaling = value;
				base.RaisePropertyChanged("EnableHudScaling");
			}
		}

		public bool EnableHudBasedOnConvertedHh
		{
			get
			{
				return this._enableHudBasedOnConvertedHh;
			}
			set
			{
				this._enableHudBasedOnConvertedHh = value;
				base.RaisePropertyChanged("EnableHudBasedOnConvertedHh");
			}
		}

		public bool UpdateHudOnlyOnHerosAction
		{
			get
			{
				return this._updateHudOnlyOnHerosAction;
			}
			set
			{
				this._updateHudOnlyOnHerosAction = value;
				base.RaisePropertyChanged("UpdateHudOnlyOnHerosAction");
			}
		}

		public double MinScaleRatio
		{
			get
			{
				return this._minScaleRatio;
			}
			set
			{
				this._minScaleRatio = value;
				base.RaisePropertyChanged("MinScaleRatio");
			}
		}

		public bool ShowLastShowdown
		{
			get
			{
				return this._showLastShowdown;
			}
			set
			{
				this._showLastShowdown = value;
				base.RaisePropertyChanged("ShowLastShowdown");
			}
		}

		/// <summary>
		/// Copies every model value except AvailableMinScaleRatios, which stays as it was.
		/// </summary>
		public override void SetModel(ConfigHudGeneral model)
		{
			this.HudAreaGapX = model.HudAreaGapX;
			this.HudAreaGapY = model.HudAreaGapY;
			this.HideHudIfFolded = model.HideHudIfFolded;
			this.IsHudLocked = model.IsHudLocked;
			this.GapBetweenStatsX = model.GapBetweenStatsX;
			this.GapBetweenStatsY = model.GapBetweenStatsY;
			this.CustomGapBetweenStats = model.CustomGapBetweenStats;
			this.HideHudIfHeroFolded = model.HideHudIfHeroFolded;
			this.EnableHudScaling = model.EnableHudScaling;
			this.EnableHudBasedOnConvertedHh = model.EnableHudBasedOnConvertedHh;
			this.UpdateHudOnlyOnHerosAction = model.UpdateHudOnlyOnHerosAction;
			// The model calls this value MinHudScaleRatio.
			this.MinScaleRatio = model.MinHudScaleRatio;
			this.ShowLastShowdown = model.ShowLastShowdown;
		}

		public override ConfigHudGeneral GetModel(ConfigHudGeneral model)
		{
			model.HudAreaGapX = this.HudAreaGapX;
			model.HudAreaGapY = this.HudAreaGapY;
			model.HideHudIfFolded = this.HideHudIfFolded;
			model.IsHudLocked = this.IsHudLocked;
			model.CustomGapBetweenStats = this.CustomGapBetweenStats;
			// The clamp applies whether or not CustomGapBetweenStats is on. For example, a Y gap
			// of 2 is saved as 3, and an X gap of 0.5 is saved as 1; larger values pass through
			// unchanged.
			model.GapBetweenStatsY = Math.Max(this.GapBetweenStatsY, 3.0);
			model.GapBetweenStatsX = Math.Max(this.GapBetweenStatsX, 1.0);
			model.HideHudIfHeroFolded = this.HideHudIfHeroFolded;
			model.EnableHudScaling = this.EnableHudScaling;
			model.EnableHudBasedOnConvertedHh = this.EnableHudBasedOnConvertedHh;
			model.UpdateHudOnlyOnHerosAction = this.UpdateHudOnlyOnHerosAction;
			// Stored back under the model's name MinHudScaleRatio, with no range check.
			model.MinHudScaleRatio = this.MinScaleRatio;
			model.ShowLastShowdown = this.ShowLastShowdown;
			return model;
		}
	}
}
