/*
 * Builds a small marker rectangle showing that a stat has a saved note. It then updates its
 * visibility whenever notes for the same filter and player are saved.
 */
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Shapes;
using Common;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
	public class StatNoteMarkerViewLogical : FrameworkElementLogical
	{
		private NicknameRoom player;
		public NicknameRoom Player
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => player;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set => player = value;
		}
		/// <summary>
		/// Identifies the stat this marker tracks; it is compared with both the event's FilterId
		/// and each saved note's FilterId.
		/// </summary>
		public int FilterId;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override FrameworkElement GetRootView()
		{
			var rect = new Rectangle { Fill = BrushCache.Default.GetBrush(ConfigNotes.I.StatNoteMarkerBrush), Width = 5, Height = 5, IsHitTestVisible = false };
			SetProperties(rect);
			// The handler acts only on saves for this filter and this player. It shows the marker
			// when the saved notes still contain a note for this filter, and collapses it
			// otherwise. Until such an event arrives, the rectangle keeps its initial visibility.
			Workflow.EventAggregator.GetEvent<NotesOnStatSaved>().Subscribe(x => { if((x.FilterId == FilterId) && Equals(x.Player, PlayerAliasKey.FromSinglePlayer(Player))) rect.Visibility = x.PlayerNotes.Notes.Any(y => y.FilterId == FilterId) ? Visibility.Visible : Visibility.Collapsed; });
			return rect;
		}
	}
}
