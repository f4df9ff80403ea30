using System.Collections.Generic;
using ZenreVex.Config;
using ZenreVex.DataView.HandList;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Fluent builder of HandViewProps. A null player provider or alias key leaves the props as
    /// they are.
    /// </summary>
    public class HandViewPropsBuilder
    {
        private readonly HandViewProps _props;

        public HandViewPropsBuilder(Hand hand)
        {
            _props = new HandViewProps { Hand = hand };
        }

        public HandViewPropsBuilder Player(string nickname)
        {
            _props.PlayerInFocus = nickname;
            return this;
        }

        public HandViewPropsBuilder Player(NicknameRoom player)
        {
            _props.PlayerInFocus = player.Nickname;
            return this;
        }

        public HandViewPropsBuilder Player(IFocusedPlayerProvider focusedPlayerProvider)
        {
            if (focusedPlayerProvider != null)
                _props.Context.IFocusedPlayerProvider = focusedPlayerProvider;
            return this;
        }

        public HandViewPropsBuilder Group(FilterGroup group)
        {
            _props.Group = group;
            return this;
        }

        public HandViewPropsBuilder NoteGroups(List<NoteGroup> noteGroups)
        {
            _props.NoteGroups = noteGroups;
            return this;
        }

        public HandViewPropsBuilder AssignReplayer(bool assignReplayer)
        {
            _props.Options.AssignReplayer = assignReplayer;
            return this;
        }

        public HandViewPropsBuilder Config(ConfigHandView config)
        {
            _props.Options.Config = config;
            return this;
        }

        public HandViewPropsBuilder IsMarkedHandsList
        {
            get
            {
                _props.Context.IsMarkedHandsList = true;
                return this;
            }
        }

        public HandViewProps Build()
        {
            return _props;
        }
    }
}
