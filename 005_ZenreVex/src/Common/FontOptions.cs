/*
 * Holds the font settings of a piece of text, serialized with protobuf-net, and can be cloned,
 * compared and checked against a fixed default. The same class also supplies an attached Value
 * property that binds a FontOptionsViewModel to a TextBlock or TextBox. When Value changes, the
 * font is applied at once and again on every PropertyChanged of the view model. The subscribing
 * handler is kept in a private attached property so the next change can detach it.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Common;

namespace ZenreVex.Common
{
    [Serializable]
    [ProtoBuf.ProtoContract]
    public class FontOptions : ICloneable<FontOptions>, IHasDefault<FontOptions>, IHasIsDefault, IEquatable<FontOptions>
    {
        [ProtoBuf.ProtoMember(1, IsRequired = true)]
        public double FontSize { get; set; }

        [ProtoBuf.ProtoMember(2)]
        public string Foreground { get; set; }

        [ProtoBuf.ProtoMember(3)]
        public bool IsBold { get; set; }

        [ProtoBuf.ProtoMember(4)]
        public bool IsUnderlined { get; set; }

        /// <summary>
        /// These two fields are serialized, but Clone, Equals and CopyFrom handle only FontSize,
        /// Foreground, IsBold and IsUnderlined.
        /// </summary>
        [ProtoBuf.ProtoMember(5)]
        public double UnderlineOffset;

        [ProtoBuf.ProtoMember(6)]
        public double UnderlineOpacity;

        public FontOptions()
        {
        }

        public FontOptions(string foreground, double fontSize)
        {
            Foreground = foreground;
            FontSize = fontSize;
        }


        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.RegisterAttached("Value", typeof(FontOptionsViewModel), typeof(FontOptions), new PropertyMetadata(null, ValueChanged));
        /// <summary>
        /// Remembers, per element, the handler subscribed to the current view model, so
        /// ValueChanged can unsubscribe it when Value is replaced or cleared.
        /// </summary>
        private static readonly DependencyProperty HandlerProperty =
            DependencyProperty.RegisterAttached("Handler", typeof(PropertyChangedEventHandler), typeof(FontOptions), new PropertyMetadata(null));
        public static FontOptionsViewModel GetValue(DependencyObject obj)
        {
            return (FontOptionsViewModel) obj.GetValue(ValueProperty);
        }

        public static void SetValue(DependencyObject obj, FontOptionsViewModel value)
        {
            obj.SetValue(ValueProperty, value);
        }

        private static void ValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var oldOptions = e.OldValue as FontOptionsViewModel;
            var oldHandler = d.GetValue(HandlerProperty) as PropertyChangedEventHandler;
            if (oldOptions != null && oldHandler != null) oldOptions.PropertyChanged -= oldHandler;
            // The old subscription is dropped first, so setting Value to null leaves the element
            // with no handler and the last applied font in place.
            d.ClearValue(HandlerProperty);
            var fontOptions = e.NewValue as FontOptionsViewModel;
            if (fontOptions == null) return;

            // TextBlock and TextBox are unrelated types, so at most one of the two branches runs;
            // any other element type gets no font and no subscription.
            var control = d as System.Windows.Controls.TextBlock;
            if(control != null)
            {
                SetFont(fontOptions, control);
                PropertyChangedEventHandler handler = (s, e1) => { SetFont(fontOptions, control); };
                fontOptions.PropertyChanged += handler;
                d.SetValue(HandlerProperty, handler);
            }   

            //text box setup
            var textBox = d as System.Windows.Controls.TextBox;
            if(textBox != null)
            {
                textBox.SetFontOptions(fontOptions);
                PropertyChangedEventHandler handler = (s, e1) => { textBox.SetFontOptions(fontOptions); };
                fontOptions.PropertyChanged += handler;
                d.SetValue(HandlerProperty, handler);
            }
        }

        private static void SetFont(FontOptionsViewModel fontOptions, System.Windows.Controls.TextBlock control)
        {
            if(control == null) return;
            if(fontOptions == null) return;
            control.FontSize = fontOptions.FontSize;
            // A null Foreground falls back to the default colour name; the string goes through
            // BrushConverter, so an unrecognized name throws rather than being ignored.
            control.Foreground = (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFromString(fontOptions.Foreground ?? Default.Foreground);
            control.FontWeight = fontOptions.IsBold ? FontWeights.Bold : FontWeights.Normal;
            // Underlined adds the Underline decoration; not underlined clears every decoration on
            // the TextBlock, not only an underline.
            if(fontOptions.IsUnderlined)
                control.TextDecorations.Add(TextDecorations.Underline);
            else
                control.TextDecorations.Clear();
        }


        #region Cloneable/HasDefault
        /// <summary>
        /// Builds a new instance on each access, so callers may modify the result without changing
        /// the default.
        /// </summary>
        public static FontOptions Default => new FontOptions
        {
            FontSize = 14,
            Foreground = "LightGray",
            IsBold = false,
            IsUnderlined = false
        };

        public FontOptions Clone()
        {
            return new FontOptions()
            {
                FontSize = FontSize,
                Foreground = Foreground,
                IsBold = IsBold,
                IsUnderlined = IsUnderlined
            };
        }

        FontOptions IHasDefault<FontOptions>.Default()
        {
            return Default;
        }

        public bool IsDefault()
        {
            // Foreground is compared with ordinal ==, so new FontOptions("LightGray", 14) is
            // default but "lightgray" is not; FontSize only needs to be almost equal.
            return Default.Equals(this);
        }
        #endregion

        #region Equality

        public bool Equals(FontOptions other)
        {
            if(Foreground != other.Foreground) return false;
            if(!FontSize.IsAlmostEqual(other.FontSize)) return false;
            if(IsBold != other.IsBold) return false;
            return IsUnderlined == other.IsUnderlined;
        }

        public void CopyTo(FontOptions other)
        {
            other.CopyFrom(this);
        }

        public void CopyFrom(FontOptions other)
        {
            FontSize = other.FontSize;
            Foreground = other.Foreground;
            IsBold = other.IsBold;
            IsUnderlined = other.IsUnderlined;
        }
        #endregion

        public override string ToString()
        {
            // Null parts interpolate as nothing: bold and underlined gives "LightGray; 14;
            // bold;underlined;", neither gives "LightGray; 14;".
            return $"{Foreground}; {FontSize};" +
                $"{(IsBold ? " bold;" : null)}{(IsUnderlined ? "underlined;" : null)}";
        }
    }
}
