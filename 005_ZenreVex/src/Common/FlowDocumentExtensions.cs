/*
 * Decides whether a WPF FlowDocument shows any content by scanning its top-level paragraphs for
 * embedded UI elements or non-whitespace text runs.
 */
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Documents;

namespace ZenreVex.Common
{
	public static class FlowDocumentExtensions
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsEmpty(this FlowDocument doc, int maxSymbolsToBeEmpty = 2)
		{
			// Only top-level Paragraph blocks are inspected, and other block types are skipped. A
			// document with no paragraphs is reported empty.
			foreach (Paragraph item in doc.Blocks.OfType<Paragraph>())
			{
				// Any embedded UI element counts as content, even when no text is present.
				if (item.Inlines.OfType<InlineUIContainer>().Any())
				{
					return false;
				}
				if (!item.Inlines.OfType<Run>().Any((Run x) => !string.IsNullOrWhiteSpace(x.Text)))
				{
					continue;
				}
				return false;
			}
			return true;
		}
	}
}
