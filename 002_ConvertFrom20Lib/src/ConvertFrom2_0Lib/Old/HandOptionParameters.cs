namespace ConvertFrom2_0Lib.Old
{
	/// <summary>
	/// Conditions on the whole hand in the 2.0 filters; the names are those of the current
	/// HandOptionParameters, which the converter matches by name.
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
		HasStraddle,
		HasNoStraddle,
		HeroOnStraddle,
		IsFishOnStraddle,
		IsRegOnStraddle,
		IsOmaha,
		IsHoldem,
	}
}
