using System.Collections.Generic;
using ZenreVex.DataView.HandList;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Fluent builder of HandIdViewProps. A null player provider or alias key leaves the props as
    /// they are.
    /// </summary>
    public class HandIdViewPropsBuilder
    {
        private readonly HandIdViewProps _props;

        public HandIdViewPropsBuilder(int handId)
        {
            _props = new HandIdViewProps { HandId = handId };
        }

        public HandIdViewPropsBuilder Player(string nickname)
        {
            _props.PlayerInFocus = nickname;
            return this;
        }

        /// <summary>
        /// A single player key names the player; an alias key focuses the alias member found in
        /// each hand.
        /// </summary>
        public HandIdViewPropsBuilder Player(PlayerAliasKey? playerAliasKey)
        {
            if (playerAliasKey == null)
                return this;

            if (playerAliasKey.Value.IsAlias)
                _props.Context.IFocusedPlayerProvider = new PlayerAliasKeyFocusedPlayerProvider(playerAliasKey.Value);
            else
                _props.PlayerInFocus = playerAliasKey.Value.SinglePlayer.Nickname;

            return this;
        }

        public HandIdViewPropsBuilder Player(IFocusedPlayerProvider focusedPlayerProvider)
        {
            if (focusedPlayerProvider != null)
                _props.Context.IFocusedPlayerProvider = focusedPlayerProvider;
            return this;
        }

        public HandIdViewPropsBuilder DetectPlayerBasedOnFilter(bool detectPlayerBasedOnFilter)
        {
            _props.Context.DetectPlayerBasedOnFilter = detectPlayerBasedOnFilter;
            return this;
        }

        public HandIdViewPropsBuilder Filter(int filterId)
        {
            _props.Context.FilterId = filterId;
            return this;
        }

        public HandIdViewPropsBuilder CustomFilter(Filter filter)
        {
            _props.Context.CustomFilter = filter;
            return this;
        }

        public HandIdViewPropsBuilder Group(FilterGroup group)
        {
            _props.Group = group;
            return this;
        }

        public HandIdViewPropsBuilder NoteGroups(List<NoteGroup> noteGroups)
        {
            _props.NoteGroups = noteGroups;
            return this;
        }

        public HandIdViewProps Build()
        {
            return _props;
        }
    }
}
