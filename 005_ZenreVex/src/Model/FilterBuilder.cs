/*
 * Builds a Filter fluently: each method changes the shared Filter field and returns the builder so
 * calls can be chained. WithActions sets a street's single action row, OrActions adds alternative
 * rows to that street, and WithHandDetails adds option values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenreVex.Poker;
using Common;
using System.Runtime.CompilerServices;

namespace ZenreVex.Model
{
    public class FilterBuilder
    {
        /// <summary>
        /// Must be assigned before any call, since every method writes into it.
        /// </summary>
        public Filter Filter;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public FilterBuilder WithPreflopActions(params ActionInFilter[] actions)
        {
            return WithActions(Streets.Preflop, actions);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public FilterBuilder WithActions(Streets street, params ActionInFilter[] actions)
        {
            // Removing first keeps one entry per street, so repeating WithActions replaces earlier
            // rows.
            Filter.Streets.Remove(x=>x.Street == street);
           
            Filter.Streets.Add(new StreetFilterOptions()
            {
                Street = street,
                ActionRows = new List<ActionRow>()
                {
                    new ActionRow()
                    {
                        Actions = actions.ToList()
                    }
                }
            });

            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public FilterBuilder OrActions(Streets street, params ActionInFilter[] actions)
        {
            // First throws unless WithActions already added this street.
            Filter.Streets.First(x => x.Street == street).ActionRows.Add(new ActionRow()
            {
                Actions = actions.ToList()
            });

            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public FilterBuilder WithHandDetails(params object[] options)
        {
            // Arguments alternate option then value, so (opt, 3) adds opt with 3.0, and an odd
            // count overruns on the last index.
            for (int i = 0; i < options.Length; i += 2)
                Filter.HandOptions.Add(options[i].Cast<HandOptionParameters>(), Convert.ToDouble(options[i+1]));

            return this;
        }
    }
}
