using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Common;

namespace ZenreVex.Common
{
    /// <summary>
    /// Fluent helpers for text built in code: each sets something on the text element and returns
    /// it for chaining.
    /// </summary>
    public static class TextBlockExtensions
    {
        /// <summary>
        /// Sets size, colour, weight and underline from the options; null options leave the text
        /// as it is. Colours come from brushCache when one is given.
        /// </summary>
        public static TextBlock WithFontOptions(this TextBlock textBlock, FontOptions fontOptions, BrushCache brushCache = null)
        {
            if (fontOptions == null)
                return textBlock;

            textBlock.FontSize = fontOptions.FontSize;
            textBlock.Foreground = ToBrush(fontOptions.Foreground, brushCache);
            textBlock.FontWeight = fontOptions.IsBold ? FontWeights.Bold : FontWeights.Normal;
            textBlock.TextDecorations = fontOptions.IsUnderlined ? TextDecorations.Underline : null;
            return textBlock;
        }

        public static T WithFontOptions<T>(this T element, FontOptions fontOptions, BrushCache brushCache = null) where T : TextElement
        {
            if (fontOptions == null)
                return element;

            element.FontSize = fontOptions.FontSize;
            element.Foreground = ToBrush(fontOptions.Foreground, brushCache);
            element.FontWeight = fontOptions.IsBold ? FontWeights.Bold : FontWeights.Normal;
            if (element is Inline inline)
                inline.TextDecorations = fontOptions.IsUnderlined ? TextDecorations.Underline : null;
            return element;
        }

        /// <summary>
        /// Applies the edited font to a text box.
        /// </summary>
        public static TextBox SetFontOptions(this TextBox textBox, FontOptionsViewModel fontOptions)
        {
            textBox.FontSize = fontOptions.FontSize;
            textBox.Foreground = ToBrush(fontOptions.Foreground);
            textBox.FontWeight = fontOptions.IsBold ? FontWeights.Bold : FontWeights.Normal;
            textBox.TextDecorations = fontOptions.IsUnderlined ? TextDecorations.Underline : null;
            return textBox;
        }

        public static TextBlock WithForeground(this TextBlock textBlock, string color)
        {
            textBlock.Foreground = ToBrush(color);
            return textBlock;
        }

        /// <summary>
        /// Makes the current text colour more or less transparent.
        /// </summary>
        public static TextBlock WithForegroundOpacity(this TextBlock textBlock, double opacity)
        {
            if (textBlock.Foreground != null)
                textBlock.Foreground = textBlock.Foreground.Opacity(opacity);
            return textBlock;
        }

        public static T WithForegroundOpacity<T>(this T element, double opacity) where T : TextElement
        {
            if (element.Foreground != null)
                element.Foreground = element.Foreground.Opacity(opacity);
            return element;
        }

        public static TextBlock WithInlines(this TextBlock textBlock, params Inline[] inlines)
        {
            textBlock.Inlines.AddRange(inlines);
            return textBlock;
        }

        /// <summary>
        /// Adds a run with the text (in the given font, when there is one) and returns the run.
        /// </summary>
        public static Run AddRun(this TextBlock textBlock, string text, FontOptions fontOptions = null)
        {
            var run = new Run(text);
            if (fontOptions != null)
                run.WithFontOptions(fontOptions);
            textBlock.Inlines.Add(run);
            return run;
        }

        public static Run ToRun(this string text, FontOptions fontOptions)
        {
            return new Run(text).WithFontOptions(fontOptions);
        }

        public static TextBlock ToTextBlock(this string text, FontOptions fontOptions)
        {
            return new TextBlock { Text = text }.WithFontOptions(fontOptions);
        }

        /// <summary>
        /// Sets the border's thickness (by its type and edge value) and colour.
        /// </summary>
        public static Border WithBorderOptions(this Border border, BorderOptions borderOptions)
        {
            if (borderOptions == null)
                return border;

            border.BorderThickness = borderOptions.BorderThickness;
            if (!string.IsNullOrEmpty(borderOptions.Brush))
                border.BorderBrush = borderOptions.Brush.ToBrush();
            return border;
        }

        private static Brush ToBrush(string color, BrushCache brushCache = null)
        {
            var value = color ?? FontOptions.Default.Foreground;
            return brushCache != null ? brushCache.GetBrush(value) : value.ToBrush();
        }
    }
}
