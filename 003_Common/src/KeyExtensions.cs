using System.Windows.Input;

namespace Common
{
    public static class KeyExtensions
    {
        public static bool IsArrow(this Key key)
        {
            return key == Key.Left || key == Key.Right || key == Key.Up || key == Key.Down;
        }

        /// <summary>
        /// True for keys that type a character: letters, digits, space and punctuation.
        /// </summary>
        public static bool IsText(this Key key)
        {
            return key.ToChar() != '\0';
        }

        /// <summary>
        /// The character the key types without Shift ('a' for A, '1' for D1 or NumPad1); '\0' for a
        /// key that types none.
        /// </summary>
        public static char ToChar(this Key key)
        {
            if (key >= Key.A && key <= Key.Z)
                return (char)('a' + (key - Key.A));
            if (key >= Key.D0 && key <= Key.D9)
                return (char)('0' + (key - Key.D0));
            if (key >= Key.NumPad0 && key <= Key.NumPad9)
                return (char)('0' + (key - Key.NumPad0));

            switch (key)
            {
                case Key.Space:
                    return ' ';
                case Key.OemMinus:
                case Key.Subtract:
                    return '-';
                case Key.OemPlus:
                case Key.Add:
                    return '+';
                case Key.OemPeriod:
                case Key.Decimal:
                    return '.';
                case Key.OemComma:
                    return ',';
                case Key.Multiply:
                    return '*';
                case Key.Divide:
                case Key.OemQuestion:
                    return '/';
                case Key.Oem1:
                    return ';';
                case Key.OemQuotes:
                    return '\'';
                case Key.OemOpenBrackets:
                    return '[';
                case Key.Oem6:
                    return ']';
                case Key.Oem5:
                    return '\\';
                case Key.Oem3:
                    return '`';
                default:
                    return '\0';
            }
        }
    }
}
