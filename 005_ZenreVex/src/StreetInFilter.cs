/*
 * Plain data holder for one street: its details, two lists of action rows, two lists of hash
 * strings and several flags.
 */
namespace ZenreVex
{
    using System.Collections.Generic;
    using Poker;
    using Model;

    public class StreetInFilter
    {
        public Streets Street;
        public bool IsLastStreet;
        public bool HasAction;
        public StreetDetails StreetDetails;
        /// <summary>
        /// No constructor sets the four lists, so they stay null until a caller assigns them.
        /// </summary>
        public List<ActionRow> ActionsCase;
        public List<ActionRow> ActionsOpp;
        public List<string> HitActionHashes;
        public List<string> OppActionHashes;
        public bool CheckOppsIsNotRequired;
    }
}
