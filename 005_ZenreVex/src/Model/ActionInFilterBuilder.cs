/*
 * Assembles one ActionInFilter through chained calls. Property getters such as Player, Villain,
 * Raise or Check, and the methods With and PlayerId, each write one setting onto the held _filter
 * and return the same builder. Build ends the chain by returning _filter. A chain like
 * builder.Player.Raise.With(par, 2.5).PlayerId(id).Build() applies its settings left to right, so
 * when two setters touch the same setting, such as Raise followed by Call, the later one decides.
 */
using System;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Poker;

#nullable enable

namespace ZenreVex.Model
{
    public class ActionInFilterBuilder
    {
        /// <summary>
        /// The filter that every chained call writes to; Build returns it with whatever settings
        /// the chain applied.
        /// </summary>
        private ActionInFilter _filter;

        /// <summary>
        /// Reading this getter changes state: it sets IsPlayersAction to false, and reading Player
        /// later in the same chain sets it back to true.
        /// </summary>
        public ActionInFilterBuilder Villain
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                _filter.IsPlayersAction = false;
                return this;
            }
        }

        public ActionInFilterBuilder Player
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                _filter.IsPlayersAction = true;
                return this;
            }
        }

        /// <summary>
        /// Records value under par in the filter's Pars through AddOrSet, so several parameters can
        /// be combined by chaining With more than once.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ActionInFilterBuilder With(ActionParameters par, double value)
        {
            _filter.Pars.AddOrSet(par, value);
            return this;
        }

        /// <summary>
        /// Raise, Call, Fold, Bet and Check all write the same Type field, so only the last of them
        /// in a chain remains on the filter.
        /// </summary>
        public ActionInFilterBuilder Raise
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                _filter.Type = ActionTypes.Raise;
                return this;
            }
        }

        public ActionInFilterBuilder Call
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                _filter.Type = ActionTypes.Call;
                return this;
            }
        }
        public ActionInFilterBuilder Fold
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                _filter.Type = ActionTypes.Fold;
                return this;
            }
        }

        public ActionInFilterBuilder Bet
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                _filter.Type = ActionTypes.Bet;
                return this;
            }
        }

        public ActionInFilterBuilder Check
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                _filter.Type = ActionTypes.Check;
                return this;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ActionInFilterBuilder PlayerId(int id)
        {
            _filter.PlayerId = id;
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ActionInFilter Build()
        {
            return _filter;
        }
    }
}
