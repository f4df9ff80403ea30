/*
 * Static extension helpers for strings (two overloads also take a StringBuilder) that slice text
 * between ordinal markers, strip line endings, pull numbers out of free text, wrap text in
 * parentheses or XML tags, and turn color strings into WPF brushes. Most slicing helpers call
 * IndexOf or LastIndexOf directly. BetweenFirstAndLast and BetweenLastAndLast go through
 * LastIndexOfOrdinal in this class, and both GetStrokes overloads run each line through
 * RemoveStrokeEndings. No state is kept between calls, but SaveIntoFile writes to disk and the
 * one-argument ToBrush goes through BrushCache.Default.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Media;

namespace Common
{
    /// <summary>
    /// Every method is marked NoInlining, so the JIT keeps each one as a separate call with its own
    /// stack frame.
    /// </summary>
    public static class StringExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsValidGuid(this string str)
        {
            // Null or malformed input gives false instead of throwing, and the parsed value is
            // discarded.
            return Guid.TryParse(str, out var _);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ReplaceFirst(this string str, string before, string after)
        {
            // Only the first ordinal match is replaced, so "a-b-c".ReplaceFirst("-", "+") gives
            // "a+b-c". An empty before matches at index 0, so after is then just prepended.
            var n = str.IndexOf(before, StringComparison.Ordinal);
            if (n == -1)
            {
                return str;
            }

            str = str.Remove(n, before.Length);
            return str.Insert(n, after);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string CutLastChars(this string str, int length)
        {
            // Null or empty input comes back unchanged. A length longer than the string makes the
            // start index negative, and Remove throws ArgumentOutOfRangeException. For example,
            // "abcdef" with 2 gives "abcd".
            return string.IsNullOrEmpty(str) ? str : str.Remove(str.Length - length, length);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string CutLastChar(this string str)
        {
            return string.IsNullOrEmpty(str) ? str : str.Remove(str.Length - 1, 1);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToLowerExceptFirst(this string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return str;
            }

            // The whole string is lowercased first, so only its very first character ends up
            // uppercase, not each word's: "hELLO wORLD" gives "Hello world".
            str = str.ToLower();
            var firstUpper = str.Substring(0, 1).ToUpper();
            str = str.Remove(0, 1);
            return firstUpper + str;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string InScopes(this string str, bool withSpace = false)
        {
            // Text already wrapped as a single group is returned unchanged. Otherwise "a+b"
            // becomes "(a+b)", or "( a+b )" with withSpace, and "(a)+(b)" becomes "((a)+(b))". A
            // null interpolation hole adds nothing.
            return IsInScopes(str) ? str : $"({(withSpace ? " " : null)}{str}{(withSpace ? " " : null)})";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsInScopes(this string str)
        {
            // The check runs on a trimmed copy, but InScopes still returns or wraps the untrimmed
            // text. A null str throws NullReferenceException here.
            var trimmed = str.Trim();
            if (!trimmed.StartsWith("(") || !trimmed.EndsWith(")"))
            {
                return false;
            }

            var depth = 0;
            // The loop stops before the final ')', so depth falling to zero means the first '('
            // closed earlier. "(a)+(b)" reaches zero at index 2 and gives false, while "((a))"
            // only drops to 1 and gives true.
            for (var i = 0; i < trimmed.Length - 1; i++)
            {
                if (trimmed[i] == '(')
                {
                    depth++;
                }
                else if (trimmed[i] == ')' && --depth == 0)
                {
                    return false;
                }
            }

            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<int> GetOnlyNumeric(this string str)
        {
            var numbers = new List<int>();
            // Runs of digits are taken without signs or decimal points, so "-5.25" gives [5, 25].
            // A run too large for int makes int.Parse throw OverflowException.
            var numeric = Regex.Match(str, @"\d+").Value;

            while (!string.IsNullOrEmpty(numeric))
            {
                numbers.Add(int.Parse(numeric));
                // Only the text up to the end of this match is dropped, so repeats and later numbers
                // that contain its digits stay whole: "12 3 12" gives [12, 3, 12], "1 12" [1, 12].
                str = str.Substring(str.IndexOf(numeric, StringComparison.Ordinal) + numeric.Length);
                numeric = Regex.Match(str, @"\d+").Value;
            }

            return numbers;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int CountOf(this string str, char charToCheck)
        {
            // Every character equal to charToCheck is counted, and the long count is cast to int.
            return (int) str.LongCount(c => c == charToCheck);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string FromLastToEnd(this string str, string lastStr)
        {
            // This overload of LastIndexOf uses the current culture. If lastStr is absent, the -1
            // result makes the cut start at lastStr.Length - 1 rather than failing. For example,
            // "a/b/c" with "/" gives "c".
            return str.Substring(str.LastIndexOf(lastStr) + lastStr.Length);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string FromFirstToEnd(this string str, string firstStr)
        {
            // Culture-sensitive like FromLastToEnd, and here the first match wins: "a/b/c" with
            // "/" gives "b/c".
            return str.Substring(str.IndexOf(firstStr) + firstStr.Length);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string RemoveLast(this string str, int count)
        {
            // Unlike CutLastChars, there is no null or empty guard, so a count longer than the
            // string throws.
            return str.Remove(str.Length - count, count);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string BetweenFirstAndNext(this string str, string first, string next, int startIndex = 0)
        {
            // Null means either marker is missing. next is searched only after the end of first,
            // so "f(x) g(y)" with "(" and ")" gives "x". startIndex lets a caller skip earlier
            // matches.
            var firstIndex = str.IndexOf(first, startIndex, StringComparison.Ordinal);
            if (firstIndex == -1)
            {
                return null;
            }

            var start = firstIndex + first.Length;
            var nextIndex = str.IndexOf(next, start, StringComparison.Ordinal);
            if (nextIndex == -1)
            {
                return null;
            }

            return str.Substring(start, nextIndex - start);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetNextWord(this string str, string startStr)
        {
            if (!string.IsNullOrEmpty(startStr))
            {
                // A missing startStr leaves IndexOf at -1, so the text is cut from startStr.Length
                // - 1 instead. "set value 5" with "set " gives "value".
                str = str.Substring(str.IndexOf(startStr, StringComparison.Ordinal) + startStr.Length);
            }

            // Only a plain space ends the word, and without one the rest of the string is
            // returned.
            var spaceIndex = str.IndexOf(" ", StringComparison.Ordinal);
            return spaceIndex == -1 ? str : str.Substring(0, spaceIndex);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string BetweenFirstAndLast(this string str, string first, string last, int startIndex = 0)
        {
            var firstIndex = str.IndexOf(first, startIndex, StringComparison.Ordinal);
            if (firstIndex == -1)
            {
                return null;
            }

            var start = firstIndex + first.Length;
            // The last marker is searched over the whole string, not from start. If it is missing
            // or lies before start, the length goes negative and Substring throws. "f(a(b))" with
            // "(" and ")" gives "a(b)".
            var nextIndex = str.LastIndexOfOrdinal(last);
            return str.Substring(start, nextIndex - start);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string BetweenLastAndLast(this string str, string last1, string last2)
        {
            // Both markers are located from the end. "x[1]y[2]" with "[" and "]" gives "2" because
            // the last "[" is at 5, so the start is 6, and the last "]" is at 7.
            var lastIndex1 = str.LastIndexOfOrdinal(last1) + last1.Length;
            var lastIndex2 = str.LastIndexOfOrdinal(last2);
            return str.Substring(lastIndex1, lastIndex2 - lastIndex1);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool EndsWithInteger(this string str)
        {
            if (string.IsNullOrWhiteSpace(str))
            {
                throw new ArgumentException("Value cannot be null or whitespace.", nameof(str));
            }

            // Only the final character is looked at. Null, empty or whitespace-only input throws
            // instead of returning false.
            return str[str.Length - 1].IsDigit();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int IndexOfOrdinal(this string str, string subStr, int startIndex = 0)
        {
            return str.IndexOf(subStr, startIndex, StringComparison.Ordinal);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int IndexOfOrdinalNoCase(this string str, string subStr, int startIndex = 0)
        {
            return str.IndexOf(subStr, startIndex, StringComparison.OrdinalIgnoreCase);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int LastIndexOfOrdinal(this string str, string subStr, int? startIndex = null)
        {
            // With no startIndex, the backward search starts at the end of the string and so
            // covers all of it.
            return str.LastIndexOf(subStr, startIndex ?? str.Length, StringComparison.Ordinal);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool StartsWithOrdinal(this string str, string subStr)
        {
            return str.StartsWith(subStr, StringComparison.Ordinal);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool StartsWithOrdinalNoCase(this string str, string subStr)
        {
            return str.StartsWith(subStr, StringComparison.OrdinalIgnoreCase);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string Remove(this string str, string str2remove)
        {
            // Every occurrence is removed, and null str yields null. string.Replace throws if
            // str2remove is empty.
            return str?.Replace(str2remove, "");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double ParseDouble(this string str, int index = 0, string startingSubStr = null)
        {
            if (index != 0)
            {
                // Skipping by index happens before the marker search, so the marker is looked for
                // only in the remaining text.
                str = str.Substring(index);
            }

            if (startingSubStr != null)
            {
                var subStrIndex = str.IndexOf(startingSubStr, StringComparison.Ordinal);
                if (subStrIndex == -1)
                {
                    return 0;
                }

                // The text now starts with the marker itself, so any digits inside the marker are
                // scanned as part of the number.
                str = str.Substring(subStrIndex);
            }

            var enumerator = str.GetEnumerator();
            string num = null;

            double result = 0;
            // Despite its name, this flag turns true at the first digit, and only after that are
            // point or comma characters accepted. A leading '-' is skipped, so "-3" gives 3.
            var dotUsed = false;

            while (enumerator.MoveNext())
            {
                if (char.IsDigit(enumerator.Current) || dotUsed && enumerator.Current.IsPointOrComma())
                {
                    if (!dotUsed)
                    {
                        dotUsed = true;
                    }

                    num += enumerator.Current;
                    if (enumerator.Current.IsPointOrComma())
                    {
                        // A separator is kept in num but not parsed yet, so result keeps the last
                        // good value until a digit follows.
                        continue;
                    }

                    if (num.Length > 1 && num[1] == ',' && num[0] == '0')
                    {
                        // A comma right after a leading zero is read as a decimal point, so "0,5"
                        // parses as 0.5.
                        num = num.ReplaceFirst("0,", "0.");
                    }

                    if (!double.TryParse(num, NumberStyles.Number, CultureInfo.InvariantCulture, out var parsed))
                    {
                        // When adding a character makes the text unparsable, the number parsed so
                        // far is returned: "1.2.3" stops at "1.2.3" and gives 1.2.
                        return result;
                    }

                    result = parsed;
                }
                else if (dotUsed)
                {
                    // The first other character after the number ends it. "Width: 12.5 px" builds
                    // 1, 12, "12." and 12.5, then stops at the space. Text with no digits gives 0.
                    return result;
                }
            }

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double ParseDouble(this string str, string startStr)
        {
            return ParseDouble(str, 0, startStr);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetLastWord(this string str)
        {
            // The +1 turns a missing space (-1) into 0, so a string without spaces is returned
            // whole. A trailing space gives an empty last word.
            var spaceIndex = str.LastIndexOf(" ", StringComparison.Ordinal) + 1;
            return spaceIndex == 0 ? str : str.Substring(spaceIndex, str.Length - spaceIndex);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string RemoveFirstStroke(this string str)
        {
            var strokeBreakerIndex = str.IndexOf("\n", StringComparison.Ordinal);
            // Everything up to and including the first '\n' is removed. Without one, IndexOf gives
            // -1 and Remove(0, 0) leaves the text unchanged.
            return str.Remove(0, strokeBreakerIndex + 1);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] GetBytes(this string str)
        {
            // The raw UTF-16 code units are copied two bytes per char in the machine's byte order,
            // so "AB" gives 4 bytes.
            var bytes = new byte[str.Length * sizeof(char)];
            Buffer.BlockCopy(str.ToCharArray(), 0, bytes, 0, bytes.Length);
            return bytes;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> GetStrokes(this string str)
        {
            // Splitting on '\n' and then stripping a trailing '\r' handles both line-ending
            // styles: "a\r\nb" gives ["a", "b"]. A final newline yields a last empty entry.
            var array = new List<string>(str.Split('\n'));
            for (var i = 0; i < array.Count; i++)
            {
                array[i] = array[i].RemoveStrokeEndings();
            }

            return array;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> GetStrokes(this StringBuilder stringBuilder)
        {
            var array = new List<string>(stringBuilder.ToString().Split('\n'));
            for (var i = 0; i < array.Count; i++)
            {
                array[i] = array[i].RemoveStrokeEndings();
            }

            return array;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SaveIntoFile(this string str, string path)
        {
            FileHelper.CreateIfNotExists(path);
            // Any existing content of the file is replaced.
            File.WriteAllText(path, str);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int ToInt(this string str)
        {
            // Convert.ToInt32 parses with the current culture after trimming. Null str throws at
            // Trim.
            return Convert.ToInt32(str.Trim());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Brush ToBrush(this string str, double opacity)
        {
            // A non-null str that BrushConverter cannot read makes it throw. Only null input
            // returns null.
            var brush = str != null ? (Brush) new BrushConverter().ConvertFromString(str) : null;
            if (brush != null)
            {
                if (brush.IsFrozen)
                {
                    // A frozen brush cannot be changed, so a clone takes the opacity. Freezing the
                    // result makes it unmodifiable and usable from any thread.
                    brush = brush.Clone();
                }

                brush.Opacity = opacity;
                brush.Freeze();
            }

            return brush;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Brush ToBrush(this string str)
        {
            // Null, empty or whitespace gives null without touching the cache.
            return string.IsNullOrWhiteSpace(str) ? null : BrushCache.Default.GetBrush(str);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Brush ToContrastBrush(this string str)
        {
            if (str == null)
            {
                return null;
            }

            return (Brush) new BrushConverter().ConvertFromString(ToContrastBrushString(str));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToContrastBrushString(this string str)
        {
            if (str == null)
            {
                return null;
            }

            var color = (Color) ColorConverter.ConvertFromString(str);
            // A weighted sum of the linear scRGB channels measures brightness. Colors below 0.5
            // get light gray text and brighter ones dark gray: pure blue scores 0.0722 and gets
            // "#FFD8D8D8", while white scores 1 and gets "#FF2D2D2D".
            return 0.2126 * color.ScR + 0.7152 * color.ScG + 0.0722 * color.ScB < 0.5
                ? "#FFD8D8D8"
                : "#FF2D2D2D";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double ToDouble(this string str)
        {
            return Convert.ToDouble(str, CultureInfo.InvariantCulture);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string PackIntoXmlNode(this string str, string nodeName)
        {
            // Content and name are inserted as is, without escaping: "5" with "v" gives
            // "<v>5</v>".
            return "<" + nodeName + ">" + str + "</" + nodeName + ">";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string PackIntoRootNode(this string str)
        {
            return "<root>" + str + "</root>";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string RemoveStrokeEndings(this string str)
        {
            // Among one-character strings, only a lone "\r" is emptied. A lone "\n" comes back
            // unchanged.
            if (str.Length < 2)
            {
                return str == "\r" ? string.Empty : str;
            }

            var lastChar = str[str.Length - 1];
            if (lastChar == '\n')
            {
                // At most one ending is removed ("\r\n", "\n" or "\r"), so "a\n\n" gives "a\n".
                return str[str.Length - 2] == '\r' ? str.Substring(0, str.Length - 2) : str.Substring(0, str.Length - 1);
            }

            return lastChar == '\r' ? str.Substring(0, str.Length - 1) : str;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string RemoveChar(this string str, char c)
        {
            return str?.Replace(c.ToString(), string.Empty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<char> CharsFrom(this string str, int index)
        {
            // Being an iterator, nothing is read until enumeration. Then an index past the end
            // yields nothing, and a negative index throws.
            for (var i = index; i < str.Length; i++)
            {
                yield return str[i];
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string RemoveSpaces(this string str)
        {
            return str.Replace(" ", string.Empty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string RemoveBOM(this string str)
        {
            // Only a single U+FEFF at position 0 is removed, and text without it is returned
            // unchanged.
            return string.IsNullOrEmpty(str) || str[0] != '\uFEFF'
                ? str
                : str.Remove(0, 1);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string CutOverflow(this string str, int maxCharsCount)
        {
            // A string exactly maxCharsCount long still gets the ellipsis ("abc" with 3 gives
            // "abc..."), so the result can be up to maxCharsCount + 3 characters.
            return str.Length < maxCharsCount ? str : str.Substring(0, maxCharsCount) + "...";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToTitleCase(this string str)
        {
            // Hyphens are split off like spaces, and the words are rejoined with single spaces.
            // All-uppercase words are kept, so "jean-luc  PICARD" gives "Jean Luc PICARD".
            var words = str.Split(new[] {" ", "-"}, StringSplitOptions.RemoveEmptyEntries);
            for (var i = 0; i < words.Length; i++)
            {
                var word = words[i];

                words[i] = word == word.ToUpper() 
                    ? word 
                    : word.Substring(0, 1).ToUpper() + word.Substring(1).ToLower();
            }
            
            return String.Join(" ", words);
        }
    }
}
