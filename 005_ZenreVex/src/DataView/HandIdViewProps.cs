using System;
using System.Collections.Generic;
using System.Linq;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView
{
    /// <summary>
    /// A hand of a list known only by its database id until it is loaded; ToHandViewProps turns it
    /// into the props of the loaded hand.
    /// </summary>
    public class HandIdViewProps
    {
        public int HandId { get; set; }

        public string PlayerInFocus { get; set; }

        public FilterGroup Group { get; set; }

        public List<NoteGroup> NoteGroups { get; set; }

        public HandViewContext Context { get; set; } = new HandViewContext();

        public HandViewOptions Options { get; set; } = new HandViewOptions();

        public static HandIdViewPropsBuilder Create(int handId)
        {
            return new HandIdViewPropsBuilder(handId);
        }

        /// <summary>
        /// One props per id, each set up by setProps.
        /// </summary>
        public static List<HandIdViewProps> FromHandIds(IEnumerable<int> handIds, Func<HandIdViewPropsBuilder, HandIdViewPropsBuilder> setProps)
        {
            return handIds.Select(x => setProps(new HandIdViewPropsBuilder(x)).Build()).ToList();
        }

        /// <summary>
        /// The loaded hand shares this entry's context and options.
        /// </summary>
        public HandViewProps ToHandViewProps(Hand hand)
        {
            return new HandViewProps
            {
                Hand = hand,
                PlayerInFocus = PlayerInFocus,
                Group = Group,
                NoteGroups = NoteGroups,
                Context = Context,
                Options = Options
            };
        }
    }
}
