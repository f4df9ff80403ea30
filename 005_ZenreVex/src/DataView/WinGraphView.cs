/*
 * Forwards mouse movement over the graph to the view model as a horizontal ratio, and mouse leave
 * as its own call.
 */
using System.Windows.Controls;
using System.Windows.Input;


namespace ZenreVex.DataView
{
	public partial class WinGraphView : UserControl
	{
		public WinGraphView()
		{
			InitializeComponent();
		}

		private WinGraphViewModel VM()
		{
			return (WinGraphViewModel)DataContext;
		}

		private void OnMouseMove(object sender, MouseEventArgs e)
		{
			// With width 500, a right margin of 20 on the element named WinGraphLines and mouse X
			// 240 this gives 0.5; inside the margin it exceeds 1.
			VM()?.OnMouseMove(Mouse.GetPosition(this).X / (ActualWidth - WinGraphLines.Margin.Right));
		}

		private void OnMouseLeave(object sender, MouseEventArgs e)
		{
			VM()?.OnMouseLeave();
		}
	}
}
