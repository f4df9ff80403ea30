/*
 * Holds the saved display settings for a poker hand view and the board-group id lists. Each is a
 * lazily loaded singleton stored through SingleFileObject and serialized with protobuf-net.
 * Callers read colours, font sizes and layout switches from ConfigHandView.I, and can ask it to
 * turn a seat position or a card suit into a colour string. ConfigBoardGroups.I exposes the flop,
 * turn and river group ids and their combined set. Members without a ProtoMember attribute are not
 * part of the saved data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Poker;
using ProtoBuf;

namespace ZenreVex.Config
{
    [Serializable]
    [ProtoContract]
    [Config]
    [ViewModel(typeof(ConfigHandViewViewModel))]
    public class ConfigHandView : SingleFileObject<ConfigHandView>
    {
        /// <summary>
        /// Backing field for I; it stays null until the first read of I, which creates an instance
        /// and caches the object returned by Load.
        /// </summary>
        private static ConfigHandView _instance;

        /// <summary>
        /// Every later read returns the same cached object, so a change made through it is seen by
        /// all callers that use I.
        /// </summary>
        public static ConfigHandView I
        {
            get { return _instance ?? (_instance = new ConfigHandView().Load()); }
        }

        /// <summary>
        /// The ProtoMember numbers are the field tags in the saved data; changing or reusing one
        /// would load existing files into the wrong member. Colours are "#AARRGGBB" strings, where
        /// the first byte is opacity.
        /// </summary>
        [ProtoMember(1)]
        public string BackgroundColor = "#FF1E1E1E";
        [ProtoMember(2)]
        public string SeparatorColor { get; set; } = "#FF3C3C3C";

        [ProtoMember(3)]
        public string UtgColor = "#FFEF9A9A";
        [ProtoMember(4)]
        public string Utg1Color = "#FFEF9A9A";
        [ProtoMember(5)]
        public string Utg2Color = "#FFEF9A9A";
        [ProtoMember(6)]
        public string MpColor = "#FFFFCC80";
        [ProtoMember(7)]
        public string Mp1Color = "#FFFFCC80";
        [ProtoMember(8)]
        public string Mp2Color = "#FFFFCC80";
        [ProtoMember(9)]
        public string COColor = "#FFA5D6A7";
        [ProtoMember(10)]
        public string BtnColor = "#FFA5D6A7";
        [ProtoMember(11)]
        public string SBColor = "#FF90CAF9";
        [ProtoMember(12)]
        public string BBColor = "#FF90CAF9";

        [ProtoMember(13)]
        public string HeartsColor = "#FFD32F2F";
        [ProtoMember(14)]
        public string DiamondsColor = "#FF1976D2";
        [ProtoMember(15)]
        public string SpadesColor = "#FF424242";
        [ProtoMember(16)]
        public string ClubsColor = "#FF388E3C";
        [ProtoMember(17)]
        public string PotColor = "#FFFFD54F";
        [ProtoMember(18)]
        public string InfoColor = "#FF9E9E9E";
        [ProtoMember(19)]
        public string GroupColor = "#FF81D4FA";
        [ProtoMember(20)]
        public string ActionSeparator { get; set; } = ", ";
        [ProtoMember(21)]
        public bool AmountInDollars;
        /// <summary>
        /// IsRequired makes protobuf-net write the value even when it is false, the type default.
        /// Without it a saved false would be skipped, and the true initializer would come back on
        /// load. Fields 29, 35 and 41 use it for the same reason.
        /// </summary>
        [ProtoMember(22, IsRequired = true)]
        public bool AmountInBB = true;
        [ProtoMember(23)]
        public bool ToNotShowAmount;

        [ProtoMember(24)]
        public bool IsSpaceInAction;

        [ProtoMember(25)]
        public double ActionFontSize = 12;
        [ProtoMember(26)]
        public double PotFontSize = 12;
        [ProtoMember(27)]
        public double GroupFontSize = 12;
        [ProtoMember(28)]
        public double InfoFontSize = 11;
        [ProtoMember(29, IsRequired = true)]
        public bool IsAllActionInOneRow = true;
        [ProtoMember(30)]
        public bool IsOneActionRoundInOneRow;
        [ProtoMember(31)]
        public bool IsEveryActionInOneRow;

        [ProtoMember(32)]
        public bool IsPotUnderBoardCards;
        [ProtoMember(33)]
        public bool IsPotInScopes;
        [ProtoMember(34)]
        public bool IsGroupAboveBoardCards;

        [ProtoMember(35, IsRequired = true)]
        public bool IsHerosActionBold = true;

        [ProtoMember(36)]
        public double HerosActionFontSize = 12;
        [ProtoMember(37)]
        public bool IsPotAboveBoardCards;
        [ProtoMember(38)]
        public bool IsGroupUnderBoardCards;
        [ProtoMember(39)]
        public string CardsAbbreviationForeground = "#FFFFFFFF";
        [ProtoMember(40)]
        public bool ShowBlindsLevelBeforeCards;
        [ProtoMember(41, IsRequired = true)]
        public bool ShowAnte = true;
        /// <summary>
        /// Here IsRequired only forces the flag to be written, since its initializer is already
        /// false.
        /// </summary>
        [ProtoMember(42, IsRequired = true)]
        public bool AutoReplay;
        [ProtoMember(43)]
        public double CardsWidth = 22;
        [ProtoMember(44)]
        public bool ShowEffStacksize;
        [ProtoMember(45)]
        public double StacksizeFontSize = 11;
        [ProtoMember(46)]
        public string StraddleColor = "#FFCE93D8";

        #region not saved config params
        /// <summary>
        /// These members carry no ProtoMember tag, so they are never serialized and keep their zero
        /// default unless code sets them.
        /// </summary>
        public double CardLeftMargin;
        public double ActionLeftMargin;
        public double PreflopActionMinWidth;
        public double PotLeftMargin;
        public bool IsGroupToTheLeftOfCards
        {
            // The group goes to the left of the cards only when neither placement flag is set:
            // both false gives true, and either one true gives false.
            get { return !IsGroupAboveBoardCards && !IsGroupUnderBoardCards; }
        }
        #endregion


        /// <summary>
        /// Maps a seat position to the colour configured for its actions. UTG, UTG1 and UTG2 start
        /// with the same value but are stored separately, so each can be changed on its own.
        /// </summary>
        public string GetActionForeground(Positions position)
        {
            switch (position)
            {
                case Positions.UTG:
                    return UtgColor;
                    
                case Positions.UTG1:
                    return Utg1Color;

                case Positions.UTG2:
                    return Utg2Color;

                case Positions.MP:
                    return MpColor;

                case Positions.MP1:
                    return Mp1Color;

                case Positions.MP2:
                    return Mp2Color;

                case Positions.CO:
                    return COColor;

                case Positions.BTN:
                    return BtnColor;

                case Positions.SB:
                    return SBColor;

                case Positions.BB:
                    return BBColor;

                case Positions.Straddle:
                    return StraddleColor;
            }

            // Any Positions value not listed above reaches this line and throws instead of
            // returning a colour.
            throw new System.ArgumentOutOfRangeException("position");
        }

        /// <summary>
        /// Picks the colour configured for a suit, which is used as that card's background.
        /// </summary>
        public string GetCardBackground(Suits suit)
        {

            switch (suit)
            {
                case Suits.Hearts:
                    return HeartsColor;

                case Suits.Diamonds:
                    return DiamondsColor;

                case Suits.Spades:
                    return SpadesColor;

                case Suits.Clubs:
                    return ClubsColor;
            }

            // Suits values other than the four listed throw here.
            throw new System.ArgumentOutOfRangeException("suit");
        }
    }

    [Serializable]
    [ProtoContract]
    [Config]
    [ViewModel(typeof(ConfigBoardGroupsViewModel))]
    public class ConfigBoardGroups : SingleFileObject<ConfigBoardGroups>
    {
        /// <summary>
        /// Cached and loaded on first access, the same way as ConfigHandView.I.
        /// </summary>
        private static ConfigBoardGroups _instance;

        public static ConfigBoardGroups I
        {
            get { return _instance ?? (_instance = new ConfigBoardGroups().Load()); }
        }

        /// <summary>
        /// Nothing stops an id from repeating within a list or appearing on several streets.
        /// </summary>
        [ProtoMember(1)]
        public List<int> FlopGroups = new List<int>();
        [ProtoMember(2)]
        public List<int> TurnGroups = new List<int>();
        [ProtoMember(3)]
        public List<int> RiverGroups = new List<int>();

        /// <summary>
        /// Union yields each id once, in order of first appearance across flop, then turn, then
        /// river, and it is evaluated lazily when enumerated. Example: flop [1,2], turn [2,3],
        /// river [3] gives 1, 2, 3.
        /// </summary>
        public IEnumerable<int> GetAllBoardGroupsIds()
        {
            return FlopGroups.Union(TurnGroups).Union(RiverGroups);
        }
    }
}
