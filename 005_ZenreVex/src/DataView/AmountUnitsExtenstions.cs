/*
 * Maps AmountUnits values to a currency symbol and reports whether a unit is one of the listed
 * currencies.
 */
namespace ZenreVex.DataView
{
	public static class AmountUnitsExtenstions
	{
		public static string ToAbbreviation(this AmountUnits units)
		{
			switch (units)
			{
				case AmountUnits.USD:
					return "$";
				case AmountUnits.EUR:
					return "€";
				case AmountUnits.GBP:
					return "£";
				case AmountUnits.RMB:
					return "¥";
				case AmountUnits.INR:
					return "₹";
			}

			// Any unit not listed above yields null; IsCurrency is true for exactly these five
			// cases.
			return null;
		}

		public static bool IsCurrency(this AmountUnits units)
		{
			return units == AmountUnits.USD ||
				   units == AmountUnits.GBP ||
				   units == AmountUnits.EUR ||
				   units == AmountUnits.RMB ||
				   units == AmountUnits.INR;
		}
	}
}
