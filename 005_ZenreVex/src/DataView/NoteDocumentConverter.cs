/*
 * Converts between a note's stored form and a live FlowDocument. The stored form keeps the
 * document text as XAML plus a list of hands, each with its hand-history text and the symbol
 * offset where its HandView sat. Saving takes the HandView containers out so the XAML holds only
 * text, records their offsets, then puts the containers back. Loading parses the XAML and
 * reinserts a HandView for each hand at its offset, named for the player given at construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Documents;
using System.Windows.Markup;
using Common;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView
{
    public class NoteDocumentConverter : IConverter<NoteBoxData, FlowDocument>, IConverter<FlowDocument, NoteBoxData>
    {
        /// <summary>
        /// Passed to every HandView built on load to choose which player's nickname it shows.
        /// </summary>
        private readonly PlayerAliasKey _playerKey;

        public NoteDocumentConverter(PlayerAliasKey playerKey)
        {
            _playerKey = playerKey;
        }

        public FlowDocument Convert(NoteBoxData data)
        {
            // Null data yields an empty document rather than an error.
            if (data == null)
                return new FlowDocument();

            var doc = (FlowDocument) XamlReader.Parse(data.DocumentsXaml);

            foreach (var notedHand in data.NotedHands)
            {
                // A hand whose history does not parse into a Hand is skipped, so the note still
                // loads without it.
                var hand = Hand.FromHandHistory(new System.Text.StringBuilder(notedHand.Hh), null, null, null, false, false);
                if (hand == null)
                    continue;
                // Hands are reinserted in stored order. Each offset was measured with all earlier
                // hands still in the document, so reinserting in that order puts each one back at
                // its measured position.
                AddHand(doc, notedHand.OffsetIndex, hand);
            }

            return doc;
        }

        public NoteBoxData Convert(FlowDocument doc)
        {
            // Each entry keeps the paragraph, the hand container and the inline before it, so the
            // container can be put back in the same place after the XAML is written.
            var waitRemove = new List<Tuple<Paragraph, Inline, Inline>>();
            var reuslt = new NoteBoxData();
            foreach (var par in doc.Blocks.OfType<Paragraph>())
            foreach (var ui in par.Inlines.OfType<InlineUIContainer>())
            {
                if (ui.Child is HandView)
                {
                    reuslt.NotedHands.Add(new NotedHand
                    {
                        Hh = ((HandView)ui.Child).Hand.HH.ToString(),
                        OffsetIndex = doc.ContentStart.GetOffsetToPosition(ui.ContentStart)
                    });
                    waitRemove.Add(new Tuple<Paragraph, Inline, Inline>(par, ui, ui.PreviousInline));
                }
            }

            // Removal is kept out of the scan so the inline collections are not changed while they
            // are being enumerated.
            foreach (var tuple in waitRemove)
            {
                tuple.Item1.Inlines.Remove(tuple.Item2);
            }

            reuslt.DocumentsXaml = XamlWriter.Save(doc);

            // Containers are restored in the order they were found. One with no previous inline
            // goes to the front of its paragraph, or is simply added if the paragraph is now
            // empty.
            foreach (var tuple in waitRemove)
            {
                if (tuple.Item3 != null)
                    tuple.Item1.Inlines.InsertAfter(tuple.Item3, tuple.Item2);
                else if (tuple.Item1.Inlines.FirstInline != null)
                    tuple.Item1.Inlines.InsertBefore(tuple.Item1.Inlines.FirstInline, tuple.Item2);
                else
                    tuple.Item1.Inlines.Add(tuple.Item2);
            }

            return reuslt;
        }

        private void AddHand(FlowDocument document, int offset, Hand hand)
        {
            // Nothing is added when HandLimiter.Check(2968) returns true.
            if (!HandLimiter.Check(2968))
            {
                // An offset past the end of the content gives a null pointer; then the hand goes
                // to the end of the first paragraph. A pointer inside an inline puts the hand
                // right after it, and otherwise the hand is appended to the pointer's paragraph.
                var pointer = document.ContentStart.GetPositionAtOffset(offset);
                if (pointer != null)
                    if (pointer.Paragraph != null)
                    {
                        if (pointer.Parent is Inline inline)
                        {
                            pointer.Paragraph.Inlines.InsertAfter(inline, new InlineUIContainer(new HandView(hand, hand.FindPlayer(_playerKey)?.Nickname)));
                            return;
                        }
                    }

                if (pointer == null || pointer.Paragraph == null)
                {
                    var par = new InlineUIContainer(new HandView(hand, hand.FindPlayer(_playerKey)?.Nickname));
                    GetRootParagraph(document).Inlines.Add(par);
                }
                else if (!(pointer.Parent is Inline))
                {
                    pointer.Paragraph.Inlines.Add(new HandView(hand, hand.FindPlayer(_playerKey)?.Nickname));
                }
            }
        }

        /// <summary>
        /// Returns the document's first paragraph, creating and appending one if there is none.
        /// </summary>
        private Paragraph GetRootParagraph(FlowDocument document)
        {
            var par = document.Blocks.OfType<Paragraph>().FirstOrDefault();
            if (par == null)
            {
                par = new Paragraph();
                document.Blocks.Add(par);
            }

            return par;
        }
    }
}
