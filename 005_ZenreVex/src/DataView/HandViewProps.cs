using System.Collections.Generic;
using ZenreVex.DataView.HandList;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// A hand to show in a hand list, with the player it is shown for, its filter group, the quick
    /// note groups offered on it and where it comes from.
    /// </summary>
    public class HandViewProps
    {
        public Hand Hand { get; set; }

        /// <summary>
        /// Nickname the hand is shown for, unless the context's focused player provider finds one.
        /// </summary>
        public string PlayerInFocus { get; set; }

        public FilterGroup Group { get; set; }

        public List<NoteGroup> NoteGroups { get; set; }

        public HandViewContext Context { get; set; } = new HandViewContext();

        public HandViewOptions Options { get; set; } = new HandViewOptions();

        public static HandViewPropsBuilder Create(Hand hand)
        {
            return new HandViewPropsBuilder(hand);
        }

        /// <summary>
        /// The player found by the context's provider, otherwise PlayerInFocus; null when neither
        /// names anybody.
        /// </summary>
        public string ProvidePlayerInFocus()
        {
            var provided = Context?.IFocusedPlayerProvider?.GetFocusedPlayer(Hand).Nickname;
            return provided ?? PlayerInFocus;
        }

        /// <summary>
        /// The player the quick notes of this hand go to: the alias of the focused player provider
        /// if it has one, otherwise the focused player alone.
        /// </summary>
        public PlayerAliasKey? ProvidePlayerAliasKey()
        {
            if (Context?.IFocusedPlayerProvider is PlayerAliasKeyFocusedPlayerProvider aliasProvider)
                return aliasProvider.PlayerAliasKey;

            var nickname = ProvidePlayerInFocus();
            if (nickname == null || Hand == null)
                return null;

            return PlayerAliasKey.FromSinglePlayer(new NicknameRoom { Nickname = nickname, Room = Hand.Room });
        }

        public HandViewProps WithReplayerHandListProvider(IReplayerHandListProvider provider)
        {
            Context.ReplayerHandListProvider = provider;
            return this;
        }
    }
}
