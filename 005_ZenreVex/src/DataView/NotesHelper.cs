using System.Windows.Documents;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView
{
    public static class NotesHelper
    {
        /// <summary>
        /// A one-paragraph note with the text and, after a line break, a picture of the hand seen
        /// by the player, in the stored note form.
        /// </summary>
        public static NoteBoxData CreateNoteBoxData(string text, Hand hand, PlayerAliasKey player)
        {
            var document = new FlowDocument();
            var paragraph = new Paragraph();
            document.Blocks.Add(paragraph);

            paragraph.Inlines.Add(new Run(text));
            paragraph.Inlines.Add(new LineBreak());
            paragraph.Inlines.Add(new InlineUIContainer(new HandView(new HandViewProps()
            {
                Hand = hand,
                Context = new HandViewContext()
                {
                    IFocusedPlayerProvider = new PlayerAliasKeyFocusedPlayerProvider(player)
                }
            })));

            return new NoteDocumentConverter(player).Convert(document);
        }
    }
}
