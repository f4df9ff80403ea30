/*
 * Attached Paragraph property that makes a FlowDocument show only the given paragraph.
 */
using System.Windows;
using System.Windows.Documents;

namespace ZenreVex.Common
{
    public class FlowDocumentHelper
    {
        public static readonly DependencyProperty ParagraphProperty = DependencyProperty.RegisterAttached(
            "Paragraph",
            typeof(Paragraph),
            typeof(FlowDocumentHelper),
            new PropertyMetadata(null, (a, c) => {
                var document = a as FlowDocument;
                // Blocks are cleared on every change, so the document holds only the latest
                // paragraph, or nothing when the value is null.
                document.Blocks.Clear();
                var paragraph = GetParagraph(a);
                if (paragraph != null)
                    document.Blocks.Add(paragraph);
            }));

        public static Paragraph GetParagraph(DependencyObject obj)
        {
            return (Paragraph)obj.GetValue(ParagraphProperty);
        }

        public static void SetParagraph(DependencyObject obj, Paragraph value)
        {
            obj.SetValue(ParagraphProperty, value);
        }
    }   
}
