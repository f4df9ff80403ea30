// Test-only stand-in for the flow content types of WPF's PresentationFramework that tested classes build (see PresentationFramework.csproj).
using System.Collections;
using System.Collections.Generic;
using System.Windows.Media;

namespace System.Windows.Documents
{
	public abstract class TextElement : DependencyObject
	{
		public static readonly DependencyProperty FontFamilyProperty =
			DependencyProperty.RegisterAttached("FontFamily", typeof(FontFamily), typeof(TextElement));

		public static readonly DependencyProperty FontWeightProperty =
			DependencyProperty.RegisterAttached("FontWeight", typeof(FontWeight), typeof(TextElement), new PropertyMetadata(default(FontWeight)));

		public FontWeight FontWeight
		{
			get => (FontWeight)GetValue(FontWeightProperty);
			set => SetValue(FontWeightProperty, value);
		}

		public Brush Foreground { get; set; }
	}

	public abstract class Inline : TextElement { }

	public class Run : Inline
	{
		public Run(string text)
		{
			Text = text;
		}

		public string Text { get; set; }
	}

	public class LineBreak : Inline { }

	public class Paragraph : TextElement
	{
		public InlineCollection Inlines { get; } = new InlineCollection();
	}

	public class FlowDocument : DependencyObject { }

	public class TextElementCollection<TextElementType> : IEnumerable<TextElementType> where TextElementType : TextElement
	{
		private readonly List<TextElementType> _items = new List<TextElementType>();

		public void Add(TextElementType item) => _items.Add(item);

		public IEnumerator<TextElementType> GetEnumerator() => _items.GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	public class InlineCollection : TextElementCollection<Inline>
	{
		internal InlineCollection() { }

		/// <summary>
		/// As in WPF, the text goes in as a run of its own.
		/// </summary>
		public void Add(string text) => Add(new Run(text));
	}
}
