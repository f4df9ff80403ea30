using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Poker;
using ProtoBuf;

namespace ZenreVex.Config
{
    /// <summary>
    /// Protobuf tags identify each setting in the saved file, so an existing number must never be
    /// reused or renumbered or older files will load into the wrong fields.
    /// </summary>
    [Serializable]
    [ProtoContract]
    [Config]
    [ViewModel(typeof(ConfigHandViewViewModel))]
    public class ConfigHandView : SingleFileObject<ConfigHandView>
    {
        private static ConfigHandView _instance;

        /// <summary>
        /// Loaded lazily from file on first access and cached for the rest of the process.
        /// </summary>
        public static ConfigHandView I
        {
            get { return _instance ?? (_instance = new ConfigHandView().Load()); }
        }

        [ProtoMember(1)]
        public string BackgroundColor;
        [ProtoMember(2)]
        public string SeparatorColor { get; set; }

        [ProtoMember(3)]
        public string UtgColor;
        [ProtoMember(4)]
        public string Utg1Color;
        [ProtoMember(5)]
        public string Utg2Color;
        [ProtoMember(6)]
        public string MpColor;
        [ProtoMember(7)]
        public string Mp1Color;
        [ProtoMember(8)]
        public string Mp2Color;
        [ProtoMember(9)]
        public string COColor;
        [ProtoMember(10)]
        public string BtnColor;
        [ProtoMember(11)]
        public string SBColor;
        [ProtoMember(12)]
        public string BBColor;

        [ProtoMember(13)]
        public string HeartsColor;
        [ProtoMember(14)]
        public string DiamondsColor;
        [ProtoMember(15)]
        public string SpadesColor;
        [ProtoMember(16)]
        public string ClubsColor;
        [ProtoMember(17)]
        public string PotColor;
        [ProtoMember(18)]
        public string InfoColor;
        [ProtoMember(19)]
        public string GroupColor;
        [ProtoMember(20)]
        public string ActionSeparator { get; set; }
        [ProtoMember(21)]
        public bool AmountInDollars;
        /// <summary>
        /// IsRequired makes protobuf write this value even when it is false, so a saved false is
        /// kept apart from an absent field.
        /// </summary>
        [ProtoMember(22, IsRequired = true)]
        public bool AmountInBB;
        [ProtoMember(23)]
        public bool ToNotShowAmount;

        [ProtoMember(24)]
        public bool IsSpaceInAction;

        [ProtoMember(25)]
        public double ActionFontSize;
        [ProtoMember(26)]
        public double PotFontSize;
        [ProtoMember(27)]
        public double GroupFontSize;
        [ProtoMember(28)]
        public double InfoFontSize;
        /// <summary>
        /// Written even when false, so a saved false stays distinguishable from a file that lacks
        /// the field.
        /// </summary>
        [ProtoMember(29, IsRequired = true)]
        public bool IsAllActionInOneRow;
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

        /// <summary>
        /// Written even when false, so a saved false stays distinguishable from a file that lacks
        /// the field.
        /// </summary>
        [ProtoMember(35, IsRequired = true)]
        public bool IsHerosActionBold;

        [ProtoMember(36)]
        public double HerosActionFontSize;
        [ProtoMember(37)]
        public bool IsPotAboveBoardCards;
        [ProtoMember(38)]
        public bool IsGroupUnderBoardCards;
        [ProtoMember(39)]
        public string CardsAbbreviationForeground;
        [ProtoMember(40)]
        public bool ShowBlindsLevelBeforeCards;
        /// <summary>
        /// Written even when false, so a saved false stays distinguishable from a file that lacks
        /// the field.
        /// </summary>
        [ProtoMember(41, IsRequired = true)]
        public bool ShowAnte;
        /// <summary>
        /// Written even when false, so a saved false stays distinguishable from a file that lacks
        /// the field.
        /// </summary>
        [ProtoMember(42, IsRequired = true)]
        public bool AutoReplay;
        [ProtoMember(43)]
        public double CardsWidth;
        [ProtoMember(44)]
        public bool ShowEffStacksize;
        [ProtoMember(45)]
        public double StacksizeFontSize;
        [ProtoMember(46)]
        public string StraddleColor;

        #region not saved config params
        /// <summary>
        /// No ProtoMember tags here, so these values are not written to the settings file.
        /// </summary>
        public double CardLeftMargin;
        public double ActionLeftMargin;
        public double PreflopActionMinWidth;
        public double PotLeftMargin;
        public bool IsGroupToTheLeftOfCards
        {
            // The group sits left of the cards only when neither the above nor the under placement
            // is chosen.
            get { return !IsGroupAboveBoardCards && !IsGroupUnderBoardCards; }
        }
        #endregion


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

            // Any position without its own colour setting ends up here and throws, so adding a new
            // position requires a new case.
            throw new System.ArgumentOutOfRangeException("position");
        }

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

            // Suits other than the four listed throw rather than fall back to a default colour.
            throw new System.ArgumentOutOfRangeException("suit");
        }
    }

    [Serializable]
    [ProtoContract]
    [Config]
    [ViewModel(typeof(ConfigBoardGroupsViewModel))]
    public class ConfigBoardGroups : SingleFileObject<ConfigBoardGroups>
    {
        private static ConfigBoardGroups _instance;

        public static ConfigBoardGroups I
        {
            get { return _instance ?? (_instance = new ConfigBoardGroups().Load()); }
        }

        [ProtoMember(1)]
        public List<int> FlopGroups;
        [ProtoMember(2)]
        public List<int> TurnGroups;
        [ProtoMember(3)]
        public List<int> RiverGroups;

        public IEnumerable<int> GetAllBoardGroupsIds()
        {
            // Union drops duplicates, so an id used on several streets is returned once; the
            // result is lazy and throws on enumeration if any of the three lists is null.
            return FlopGroups.Union(TurnGroups).Union(RiverGroups);
        }
    }
}
