namespace ZenreVex.Model
{
    /// <summary>
    /// Conditions on the whole hand used by stat filters. Members ending in Left and Right are the
    /// bounds of a range.
    /// </summary>
    public enum HandOptionParameters
    {
        BBLeft,
        BBRight,
        HeroOnBb,
        HeroOnSB,
        HeroOnSBOrBB,
        ChipsumLeft,
        ChipsumRight,
        PlayersInHandLeft,
        PlayersInHandRight,
        IsZoom,
        AnteLeft,
        AnteRight,
        FishOnBB,
        FishOnSB,
        FishOnSBorBB,
        RegsOnBlinds,
        SomebodyPostedBlindsOutOfQueue,
        PlayersPosition,
        BBHiddenRight,
        BuyInHiddenRight,

        /// <summary>
        /// Hand has straddle
        /// </summary>
        HasStraddle,

        /// <summary>
        /// Hand has no straddle
        /// </summary>
        HasNoStraddle,

        /// <summary>
        /// Hero on straddle
        /// </summary>
        HeroOnStraddle,

        /// <summary>
        /// Fish on straddle (hero excluded)
        /// </summary>
        IsFishOnStraddle,

        /// <summary>
        /// Regular on straddle (hero excluded)
        /// </summary>
        IsRegOnStraddle,

        /// <summary>
        /// Hand is omaha
        /// </summary>
        IsOmaha,

        /// <summary>
        /// Hand is holdem
        /// </summary>
        IsHoldem,
    }
}
