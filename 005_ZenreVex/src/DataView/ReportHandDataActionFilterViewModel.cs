/*
 * Edits a hand-action report filter as a view model. SetModel builds selectable entries from
 * helper-supplied option sets, marks each entry selected when the model's list contains it, and
 * copies the street, player-count and last-action settings into properties that raise change
 * notifications. GetModel writes that state back into the model it is given, keeping only the
 * selected entries. ToFilterCells turns each active part of a filter into a summary cell, and each
 * cell carries an action that clears just that part.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Poker;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.DataView
{
    public class ReportHandDataActionFilterViewModel : ViewModelBase<ReportHandDataActionFilter>
    {
        #region Props
        /// <summary>
        /// Null means this street constraint is unset, and ToFilterCells then emits no cell for it.
        /// </summary>
        private Streets? _AllInStreet;
        private Streets? _LastStreet;
        private PlayersCountOnFlop? _PlayersCountOnFlop;
        /// <summary>
        /// Stays null until SetModel assigns it. The three postflop lists below are created at
        /// declaration because SetModel adds to them instead of replacing them.
        /// </summary>
        private List<PreflopActionRowViewModel> _PreflopActionRows;
        private List<PostflopActionRowViewModel> _FlopActionRows = new List<PostflopActionRowViewModel>();
        private List<PostflopActionRowViewModel> _TurnActionRows = new List<PostflopActionRowViewModel>();
        private List<PostflopActionRowViewModel> _RiverActionRows = new List<PostflopActionRowViewModel>();
        private List<PreflopActionFacingViewModel> _PreflopActionFacing;
        /// <summary>
        /// When one of these flags is false, ToFilterCells adds "+" after that street's action
        /// rows.
        /// </summary>
        private bool _IsLastPlayersActionOnStreetPreflop;
        private bool _IsLastPlayersActionOnStreetFlop;
        private bool _IsLastPlayersActionOnStreetTurn;
        private bool _IsLastPlayersActionOnStreetRiver;
        #endregion
        public ReportHandDataActionFilterViewModel(ReportHandDataActionFilter model, bool setModel, object parent)
            : base(model, setModel, parent)
        {
        }

        /// <summary>
        /// Scalar values are assigned through the property setters, so each one raises a property
        /// change.
        /// </summary>
        public override void SetModel(ReportHandDataActionFilter model)
        {
            // Only options in the helper's list get an entry. A value in the model's list that is
            // not among them gets no entry, so GetModel drops it.
            PreflopActionFacing = Poker.PreflopActionFacingHelper.AllPreflopActionFacingExceptOther
                .Select(x => new PreflopActionFacingViewModel(x, model.PreflopActionFacing.Contains(x))).ToList();

            PreflopActionRows = ActionRowsHelper.AvailablePreflopRowsExceptNone
                .Select(x => new PreflopActionRowViewModel(x, model.PreflopActionRows.Contains(x))).ToList();

            // One pass over the shared postflop options fills the flop, turn and river lists. All
            // three therefore hold the same options in the same order, and each takes its
            // selection from its own street list in the model.
            foreach (var flopRow in ActionRowsHelper.AvailablePostflopRowsExceptNone)
            {
                this.FlopActionRows.Add(new PostflopActionRowViewModel(flopRow, model.FlopActionRows.Contains(flopRow)));
                this.TurnActionRows.Add(new PostflopActionRowViewModel(flopRow, model.TurnActionRows.Contains(flopRow)));
                this.RiverActionRows.Add(new PostflopActionRowViewModel(flopRow, model.RiverActionRows.Contains(flopRow)));
            }

            this.AllInStreet = model.AllInStreet;
            this.LastStreet = model.LastStreet;
            this.PlayersCountOnFlop = model.PlayersCountOnFlop;
            this.IsLastPlayersActionOnStreetPreflop = model.IsLastPlayersActionOnStreetPreflop;
            this.IsLastPlayersActionOnStreetFlop = model.IsLastPlayersActionOnStreetFlop;
            this.IsLastPlayersActionOnStreetTurn = model.IsLastPlayersActionOnStreetTurn;
            this.IsLastPlayersActionOnStreetRiver = model.IsLastPlayersActionOnStreetRiver;
        }
        /// <summary>
        /// Changes the passed-in model and returns that same instance rather than creating a new
        /// one.
        /// </summary>
        public override ReportHandDataActionFilter GetModel(ReportHandDataActionFilter model)
        {
            model.AllInStreet = this.AllInStreet;
            model.LastStreet = this.LastStreet;
            model.PlayersCountOnFlop = this.PlayersCountOnFlop;
            model.IsLastPlayersActionOnStreetPreflop = this.IsLastPlayersActionOnStreetPreflop;

            // Each list is rebuilt from the selected entries in display order. For example, if
            // three options exist and only the second is selected, the result has one element. If
            // none are selected the list is empty, and ToFilterCells treats an empty list as
            // inactive.
            model.PreflopActionFacing = this.PreflopActionFacing.Where(x => x.IsSelected).Select(x => x.Action).ToList();
            model.PreflopActionRows = this.PreflopActionRows.Where(x => x.IsSelected).Select(x => x.Row).ToList();
            model.FlopActionRows = this.FlopActionRows.Where(x => x.IsSelected).Select(x => x.Row).ToList();
            model.TurnActionRows = this.TurnActionRows.Where(x => x.IsSelected).Select(x => x.Row).ToList();
            model.RiverActionRows = this.RiverActionRows.Where(x => x.IsSelected).Select(x => x.Row).ToList();

            model.IsLastPlayersActionOnStreetFlop = this.IsLastPlayersActionOnStreetFlop;
            model.IsLastPlayersActionOnStreetTurn = this.IsLastPlayersActionOnStreetTurn;
            model.IsLastPlayersActionOnStreetRiver = this.IsLastPlayersActionOnStreetRiver;

            return model;
        }

        /// <summary>
        /// Builds a new list on every read, in street order from preflop to river, as choices for
        /// the street properties. The element type is nullable to match those properties.
        /// </summary>
        public List<Streets?> AvailableStreets => new List<Streets?>() { Streets.Preflop, Streets.Flop, Streets.Turn, Streets.River };
        /// <summary>
        /// Player-count choices, built the same way for the PlayersCountOnFlop property.
        /// </summary>
        public List<PlayersCountOnFlop?> AvailablePlayerCounts => new List<PlayersCountOnFlop?>() { ZenreVex.Poker.PlayersCountOnFlop.Two, ZenreVex.Poker.PlayersCountOnFlop.Three, ZenreVex.Poker.PlayersCountOnFlop.FourOrMore };
        public Streets? AllInStreet
        {
            get { return this._AllInStreet; }
            // Every setter raises the notification on each assignment, even when the value is
            // unchanged.
            set { this._AllInStreet = value; this.RaisePropertyChanged(nameof(this.AllInStreet)); }
        }
        public Streets? LastStreet
        {
            get { return this._LastStreet; }
            set { this._LastStreet = value; this.RaisePropertyChanged(nameof(this.LastStreet)); }
        }
        public PlayersCountOnFlop? PlayersCountOnFlop
        {
            get { return this._PlayersCountOnFlop; }
            set { this._PlayersCountOnFlop = value; this.RaisePropertyChanged(nameof(this.PlayersCountOnFlop)); }
        }
        public List<PreflopActionRowViewModel> PreflopActionRows
        {
            get { return this._PreflopActionRows; }
            set { this._PreflopActionRows = value; this.RaisePropertyChanged(nameof(this.PreflopActionRows)); }
        }
        public List<PostflopActionRowViewModel> FlopActionRows
        {
            get { return this._FlopActionRows; }
            set { this._FlopActionRows = value; this.RaisePropertyChanged(nameof(this.FlopActionRows)); }
        }
        public List<PostflopActionRowViewModel> TurnActionRows
        {
            get { return this._TurnActionRows; }
            set { this._TurnActionRows = value; this.RaisePropertyChanged(nameof(this.TurnActionRows)); }
        }
        public List<PostflopActionRowViewModel> RiverActionRows
        {
            get { return this._RiverActionRows; }
            set { this._RiverActionRows = value; this.RaisePropertyChanged(nameof(this.RiverActionRows)); }
        }
        public List<PreflopActionFacingViewModel> PreflopActionFacing
        {
            get { return this._PreflopActionFacing; }
            set { this._PreflopActionFacing = value; this.RaisePropertyChanged(nameof(this.PreflopActionFacing)); }
        }

        public bool IsLastPlayersActionOnStreetPreflop
        {
            get { return this._IsLastPlayersActionOnStreetPreflop; }
            set { this._IsLastPlayersActionOnStreetPreflop = value; this.RaisePropertyChanged(nameof(this.IsLastPlayersActionOnStreetPreflop)); }
        }

        public bool IsLastPlayersActionOnStreetFlop
        {
            get { return this._IsLastPlayersActionOnStreetFlop; }
            set { this._IsLastPlayersActionOnStreetFlop = value; this.RaisePropertyChanged(nameof(this.IsLastPlayersActionOnStreetFlop)); }
        }

        public bool IsLastPlayersActionOnStreetTurn
        {
            get { return this._IsLastPlayersActionOnStreetTurn; }
            set { this._IsLastPlayersActionOnStreetTurn = value; this.RaisePropertyChanged(nameof(this.IsLastPlayersActionOnStreetTurn)); }
        }

        public bool IsLastPlayersActionOnStreetRiver
        {
            get { return this._IsLastPlayersActionOnStreetRiver; }
            set { this._IsLastPlayersActionOnStreetRiver = value; this.RaisePropertyChanged(nameof(this.IsLastPlayersActionOnStreetRiver)); }
        }

        /// <summary>
        /// Runs lazily and yields cells only while the caller enumerates. Whether a cell appears
        /// and its text come from the filter argument, but the "+" suffix comes from this view
        /// model's own flags.
        /// </summary>
        public IEnumerable<ReportFilterCellViewModel> ToFilterCells(ReportHandDataActionFilter filter)
        {
            // The text is the localized label, a colon, then the localized names of the facing
            // options joined by commas. The removal action gives the target's
            // ReportHandDataFilter.ActionFilter a new empty list, so this cell no longer appears
            // afterwards.
            if (filter.PreflopActionFacing.Count > 0)
                yield return new ReportFilterCellViewModel($"{Properties.Poker.PreflopActionFacing}: {filter.PreflopActionFacing.AggregateToStr(x => PropertiesHelper<Properties.Poker>.GetValue(x.ToString()), ",")}", x => x.ReportHandDataFilter.ActionFilter.PreflopActionFacing = new List<PreflopActionFacing>());

            // Row names here use the plain enum text, not a localized lookup. For example, two
            // selected rows with the preflop flag false give "label: A,B+". When the flag is true
            // the interpolated null adds nothing.
            if (filter.PreflopActionRows.Count > 0)
                yield return new ReportFilterCellViewModel($"{Properties.Poker.Preflop}: {filter.PreflopActionRows.AggregateToStr(x => x.ToString(), ",")}{(IsLastPlayersActionOnStreetPreflop ? null : "+")}", x => x.ReportHandDataFilter.ActionFilter.PreflopActionRows = new List<PreflopActionRows>());
            // Same pattern for the flop, with the flop flag controlling the suffix.
            if (filter.FlopActionRows.Count > 0)
                yield return new ReportFilterCellViewModel($"{Properties.Poker.Flop}: {filter.FlopActionRows.AggregateToStr(x => x.ToString(), ",")}{(IsLastPlayersActionOnStreetFlop ? null : "+")}", x => x.ReportHandDataFilter.ActionFilter.FlopActionRows = new List<PostflopActionRows>());
            // Same pattern for the turn, with the turn flag controlling the suffix.
            if (filter.TurnActionRows.Count > 0)
                yield return new ReportFilterCellViewModel($"{Properties.Poker.Turn}: {filter.TurnActionRows.AggregateToStr(x => x.ToString(), ",")}{(IsLastPlayersActionOnStreetTurn ? null : "+")}", x => x.ReportHandDataFilter.ActionFilter.TurnActionRows = new List<PostflopActionRows>());
            // Same pattern for the river, with the river flag controlling the suffix.
            if (filter.RiverActionRows.Count > 0)
                yield return new ReportFilterCellViewModel($"{Properties.Poker.River}: {filter.RiverActionRows.AggregateToStr(x => x.ToString(), ",")}{(IsLastPlayersActionOnStreetRiver ? null : "+")}", x => x.ReportHandDataFilter.ActionFilter.RiverActionRows = new List<PostflopActionRows>());

            // The street is shown by its raw enum name. Removing the cell sets the property back
            // to null, which is the unset state.
            if (filter.AllInStreet != null)
                yield return new ReportFilterCellViewModel($"{Properties.Poker.AllInStreet}: {filter.AllInStreet.Value}", x => x.ReportHandDataFilter.ActionFilter.AllInStreet = null);
            // Shown and cleared the same way as the all-in street.
            if (filter.LastStreet != null)
                yield return new ReportFilterCellViewModel($"{Properties.Poker.LastStreet}: {filter.LastStreet.Value}", x => x.ReportHandDataFilter.ActionFilter.LastStreet = null);
            // Unlike the streets, the player count is localized through the common resources,
            // looked up by the enum's name.
            if (filter.PlayersCountOnFlop != null)
                yield return new ReportFilterCellViewModel($"{Properties.Poker.PlayersCountOnFlop}: {PropertiesHelper<Properties.Common>.GetValue(filter.PlayersCountOnFlop.Value.ToString())}", x => x.ReportHandDataFilter.ActionFilter.PlayersCountOnFlop = null);
        }
    }
}
