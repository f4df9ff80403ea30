using System.Linq;
using Xunit;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.FilterEditor;
using ZenreVex.Model;

namespace ZenreVex.Tests
{
	/// <summary>
	/// The hand strength tab's "Remove card" button is bound to the selected card, which is none
	/// after grouping or clearing the selection.
	/// </summary>
	public class h19bTests
	{
		[Fact]
		public void RemoveCard_WithNoCardSelected_CanNotRun_WithAFilledCard_RemovesIt()
		{
			var undo = new UndoRedoManager();
			var panel = new HandStrengthExpressionPanelViewModel(new HandStrengthCard { Items = { new HandStrengthCardCell { FlopHandValueMask = HandValues.Air } } }, undo, true, null);
			panel.InsertCard(1, new HandStrengthCardViewModel(new HandStrengthCard { Items = { new HandStrengthCardCell { FlopHandValueMask = HandValues.Ahigh } } }, undo, panel), false);
			var filled = panel.Cards.Where(x => !x.IsEmpty).ToList();
			Assert.Equal(2, filled.Count);

			Assert.False(panel.RemoveCardCommand.CanExecute(null));
			Assert.False(panel.RemoveCardCommand.CanExecute(panel.Cards.Last(x => x.IsEmpty)));

			Assert.True(panel.RemoveCardCommand.CanExecute(filled[0]));
			panel.RemoveCardCommand.Execute(filled[0]);
			Assert.DoesNotContain(filled[0], panel.Cards);
			Assert.Single(panel.Cards.Where(x => !x.IsEmpty));
		}
	}
}
