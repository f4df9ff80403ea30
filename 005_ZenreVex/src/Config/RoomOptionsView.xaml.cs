/*
 * Code-behind for the room options control, which only loads its XAML layout.
 */
using System.Windows.Controls;

namespace ZenreVex.Config
{
	public partial class RoomOptionsView: UserControl
	{
		public RoomOptionsView()
		{
			InitializeComponent();
		}
	}
}
