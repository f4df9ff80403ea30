namespace ZenreVex.Model
{
    /// <summary>
    /// Conditions on a single action used by stat filters. Members ending in Left and Right are the
    /// lower and upper bounds of one range. Values are not set by hand, so inserting a member
    /// renumbers every member after it.
    /// </summary>
    public enum ActionParameters
    {
        IsFirstNonFoldActionOnStreet,
        IsLastNonFoldActionOnStreet,
        IsInPositionToEveryone,
        IsFirstPlayersActionOnStreet,
        IsLastPlayersActionOnStreet,
        /// <summary>
        /// Sizes are given in big blinds (BB), in M, or as ratios to the pot, the initial pot, the
        /// previous action or the effective stack.
        /// </summary>
        AmountInBBLeft,
        AmountInBBRight,
        AmountToPotLeft,
        AmountToPotRight,
        AmountToInitialPotLeft,
        AmountToInitialPotRight,
        AmountInMLeft,
        AmountInMRight,
        AmountToPrevActionLeft,
        AmountToPrevActionRight,
        IsHeroByNickname,
        PotBeforeActionLeft,
        PotBeforeActionRight,
        StacksizeToInitPotLeft,
        StacksizeToInitPotRight,
        StacksizeInBBLeft,
        StacksizeInBBRight,
        StacksizeInMLeft,
        StacksizeInMRight,
        EffStacksizeInBBLeft,
        EffStacksizeInBBRight,
        EffStacksizeInMLeft,
        EffStacksizeInMRight,
        EffStacksizeToInitPotLeft,
        EffStacksizeToInitPotRight,
        EffStacksizeToPrevActionLeft,
        EffStacksizeToPrevActionRight,
        EffStacksizeToPotLeft,
        EffStacksizeToPotRight,
        /// <summary>
        /// OnlyAllin and ExcludeAllin are opposite conditions; they are not meant to be set
        /// together.
        /// </summary>
        OnlyAllin,
        ExcludeAllin,
        IsReg,
        IsFish,
        IsFishOrAtLeast2RegsLeft,
        /// <summary>
        /// Effective stack counted only among players who have put money in voluntarily.
        /// </summary>
        EffStacksizeAmongVpipedInBBLeft,
        EffStacksizeAmongVpipedInBBRight,
        EffStacksizeAmongVpipedInMLeft,
        EffStacksizeAmongVpipedInMRight,
        ExcludeRegVsFish,
        IsRaisePossible,
        IsHeroLeftInHand,
        IsNotHeroByNickname,
        /// <summary>
        /// Possible... members bound the amount available for a call, raise or bet, not the amount
        /// actually put in.
        /// </summary>
        PossibleCallRangeInBBLeft,
        PossibleCallRangeInBBRight,
        PossibleRaiseRangeInBBLeft,
        PossibleRaiseRangeInBBRight,
        PossibleBetAmountInBBLeft,
        PossibleCallRangeInMLeft,
        PossibleCallRangeInMRight,
        PossibleRaiseRangeInMLeft,
        PossibleRaiseRangeInMRight,
        PossibleBetAmountInMLeft,
        PossibleCallRangeToPotLeft,
        PossibleCallRangeToPotRight,
        PossibleRaiseRangeToPotLeft,
        PossibleRaiseRangeToPotRight,
        PossibleBetAmountToPotLeft,
        PossibleCallRangeToInitialPotLeft,
        PossibleCallRangeToInitialPotRight,
        PossibleRaiseRangeToInitialPotLeft,
        PossibleRaiseRangeToInitialPotRight,
        PossibleBetAmountToInitialPotLeft,
        PossibleCallRangeToPrevActionLeft,
        PossibleCallRangeToPrevActionRight,
        PossibleRaiseRangeToPrevActionLeft,
        PossibleRaiseRangeToPrevActionRight,
        PossibleBetAmountToPrevActionLeft,
        IsCallAllinPossible,
        IsCallNotAllinPossible,
        IsRaiseNotAllinPossible,
        IsOutOfPositionToEveryone,
        BetSizeToEffStackLeft,
        BetSizeToEffStackRight,
        /// <summary>
        /// The raise is the first one made on this street.
        /// </summary>
        IsFirstRaiseOnStreet,
        IsInPositionPostflopToAllVpiped,
        IsOutOfPositionPostflopToAllVpiped,
        IsFirstRaiseOnStreetPossible,
        PossibleCallRangeToEffStacksizeLeft,
        PossibleCallRangeToEffStacksizeRight,
        PossibleRaiseRangeToEffStacksizeLeft,
        PossibleRaiseRangeToEffStacksizeRight,

        /// <summary>
        /// Players count left in hand on current action
        /// </summary>
        PlayersLeftInHandLeft,

        /// <summary>
        /// The same as PlayersLeftInHandLeft, but matching the opponent, if there is no opponent, 0 value is assigned to the right
        /// </summary>
        PlayersLeftInHandRight,

        /// <summary>
        /// Preflop action is current straddle action AND straddle posted by somebody
        /// </summary>
        PostedStraddle,

        /// <summary>
        /// Preflop action is current straddle action AND straddle not posted by somebody
        /// </summary>
        NotPostedStraddle,

        /// <summary>
        /// Preflop action is current limp action (not posting big blind, not raise)
        /// </summary>
        IsLimp,

        /// <summary>
        /// Preflop action is NOT current limp action (limp action of >=2 people)
        /// or (limp action of hero if there is not only hero left in hand)
        /// </summary>
        IsNotLimp,

        /// <summary>
        /// Previous action on preflop (opp) was a limpAction of at least one player (not big blind, no raise)
        /// </summary>
        HadLimpOpp,
    }
}
