using System;
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.DataView
{
	/// <summary> Logical version of RowDefinition. </summary>
	public class RowDefinitionLogical
	{
		/// <summary> Height of the row. </summary>
		public double Height;
		///<summary>Unit type of the row height</summary>
		public GridUnitType GridUnitType;

		///<summary>Minimum height</summary>
		public double MinHeight;

		///<summary> Convert to RowDefinition. </summary>
		public RowDefinition ToRowDefinition()
		{
			// GridLength throws ArgumentException for a negative or NaN Height, so stored values
			// must stay finite and non-negative.
			return new RowDefinition
			{
				Height = new GridLength(Height, GridUnitType),
				MinHeight = MinHeight
			};
		}
	}
}
