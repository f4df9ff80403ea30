/*
 * Adds a quick note for a player alias. It builds a rich-text document holding the text and, when
 * a hand is given, a hand view focused on that player. It converts the document to note data and
 * inserts the note first in that player's notes. It then saves the notes and publishes
 * QuickNoteAdded with the group id, player and note.
 */
using static Common.Workflow;
using ZenreVex.DataModel;
using ZenreVex.DataView;
using ZenreVex.DataView.Controls;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using System;
using System.Windows.Documents;

namespace ZenreVex.Database
{
  public class QuickNotesService
  {
    public void AddQuickNote(PlayerAliasKey player, NoteGroup noteGroup, string text, Hand hand)
    {
      FlowDocument paragraphs = new FlowDocument();
      Paragraph paragraph = new Paragraph();
      paragraphs.Blocks.Add(paragraph);

      // Blank or whitespace text adds nothing. With no hand as well, the note holds one empty
      // paragraph.
      if (!string.IsNullOrWhiteSpace(text))
        paragraph.Inlines.Add(new Run(text));

      if (hand != null)
      {
        // A line break is added only when both text and hand are present, so a hand-only note
        // starts with the hand view.
        if (!string.IsNullOrWhiteSpace(text))
          paragraph.Inlines.Add(new LineBreak());

        paragraph.Inlines.Add(new InlineUIContainer(new HandView(new HandViewProps()
        {
          Hand = hand,
          Context = new HandViewContext()
          {
            IFocusedPlayerProvider = new PlayerAliasKeyFocusedPlayerProvider(player)
          }
        })));
      }

      Note note = new Note()
      {
        DateWritten = DateTime.Now,
        NoteGroupId = noteGroup.Id,
        NoteGroupName = noteGroup.Title,
        NoteBoxData = new NoteDocumentConverter(player).Convert(paragraphs)
      };

      PlayerNotes notes = PlayerAliasNotesProvider.GetNotes(player);
      // Index 0 keeps the newest quick note at the front of the list.
      notes.Notes.Insert(0, note);
      PlayerAliasNotesProvider.SaveNotes(notes);

      EventAggregator.GetEvent<QuickNoteAdded>().Publish(new QuickNoteAddedEventArgs()
      {
        NoteGroupId = noteGroup.Id,
        Player = player,
        Note = note
      });
    }
  }
}
