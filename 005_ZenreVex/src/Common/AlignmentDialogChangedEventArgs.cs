namespace ZenreVex.Common
{
	using System;
	using System.Windows;

	/// <summary>
	/// Arguments for changed alignment of dialog
	/// </summary>
	public class AlignmentDialogChangedEventArgs : EventArgs
	{
		/// <summary>
		/// Vertical alignment
		/// </summary>
		public VerticalAlignment VerticalAlignment;

		/// <summary>
		/// Horizontal alignment
		/// </summary>
		public HorizontalAlignment HorizontalAlignment;

		public AlignmentDialogChangedEventArgs(VerticalAlignment verticalAlignment, HorizontalAlignment horizontalAlignment)
		{
			VerticalAlignment = verticalAlignment;
			HorizontalAlignment = horizontalAlignment;
		}
	}
}
