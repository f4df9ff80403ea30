/*
 * Lets other code send key presses into TextBox's protected key handling.
 */
using System.Windows.Controls;
using System.Windows.Input;

namespace ZenreVex.Common
{
	public class TextBoxNoMenu : TextBox
	{
		public void PushOnKeyDown(KeyEventArgs e)
		{
			OnKeyDown(e);
		}
	}
}
