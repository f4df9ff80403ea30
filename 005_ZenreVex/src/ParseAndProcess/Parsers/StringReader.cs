/*
 * Walks a single line of text with a movable integer cursor, offering peeks, jumps and readers for
 * words, delimited text, numbers, dates, cards, player nicknames and currency signs. Most methods
 * advance Index and return the same reader, so calls chain left to right and each starts where the
 * previous one stopped. The On and Contains methods instead search ahead, run a callback with the
 * cursor just past the match, and then put the cursor back. The numeric readers build on
 * ReadLongFromCurrent, which treats a point or comma as a thousands separator only when three
 * digits follow it. The Read methods named after hand fields write their result into the
 * HandParseResult given to the constructor, so they need that object to be non-null.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;
using Common;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess.Parsers
{
    public class StringReader
    {
        /// <summary>
        /// The text being read; it is never changed, only the cursor moves over it.
        /// </summary>
        public readonly string Stroke;
        /// <summary>
        /// Cursor into Stroke. Skip, SkipTo and MoveBack set it with no bounds check, so it may sit
        /// past the end or below zero; test the Has properties before reading a char.
        /// </summary>
        public int Index;

        /// <summary>
        /// Target for the hand-field readers below. It may be null when the reader is only used for
        /// plain text, and those readers then throw NullReferenceException.
        /// </summary>
        public readonly HandParseResult HandParseResult;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader(string stroke, HandParseResult handParseResult = null)
        {
            Stroke = stroke;
            HandParseResult = handParseResult;
        }

        /// <summary>
        /// Char at the cursor; throws IndexOutOfRangeException when HasCurrent is false.
        /// </summary>
        public char Current
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => Stroke[Index];
        }

        public bool HasCurrent
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => Stroke.Length > Index;
        }

        /// <summary>
        /// The peek properties that follow read one, two or three chars ahead without moving. Each
        /// is paired with a Has check that compares Stroke.Length against the same offset.
        /// </summary>
        public char NextChar
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => Stroke[Index + 1];
        }

        public bool HasNext
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => Stroke.Length > Index + 1;
        }

        public bool HasNextNext
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => Stroke.Length > Index + 2;
        }

        public char NextNext
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => Stroke[Index + 2];
        }

        public bool HasNextNextNext
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => Stroke.Length > Index + 3;
        }

        public char NextNextNext
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => Stroke[Index + 3];
        }

        public bool HasPrevious
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => Index > 0;
        }

        /// <summary>
        /// Char just before the cursor; HasPrevious only tests Index &gt; 0.
        /// </summary>
        public char Previous
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => Stroke[Index - 1];
        }



        /// <summary>
        /// Finds the next c at or after the cursor and runs action with the cursor just past it. It
        /// then restores the cursor, so whatever the action reads does not move this reader.
        /// Returns this for chaining whether or not c was found.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader On(char c, Action<StringReader> action)
        {
            var index = Stroke.IndexOf(c, Index);
            if (index != -1)
            {
                var oldIndex = Index;
                Index = index + 1;
                action(this);
                Index = oldIndex;
            }
            return this;
        }

        /// <summary>
        /// Works like On(string, action) but reports whether the substring was found, so a caller
        /// can branch on it. When the substring is absent the action is skipped and false is
        /// returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Contains(string substring, Action<StringReader> action)
        {
            var index = Stroke.IndexOf(substring, Index, StringComparison.Ordinal);
            if (index != -1)
            {
                var oldIndex = Index;
                Index = index + substring.Length;
                action(this);
                Index = oldIndex;
                return true;
            }
            return false;
        }

        /// <summary>
        /// The cursor passed to action sits right after the matched text: for Stroke "Seat 3: x",
        /// Index 0 and substring "Seat ", the action starts at Index 5 on '3'.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader On(string substring, Action<StringReader> action)
        {
            var index = Stroke.IndexOf(substring, Index, StringComparison.Ordinal);
            if (index != -1)
            {
                var oldIndex = Index;
                Index = index + substring.Length;
                action(this);
                Index = oldIndex;
            }
            return this;
        }

        /// <summary>
        /// Limits the search to maxLength chars from the cursor; Index + maxLength must not pass
        /// Stroke.Length, or String.IndexOf throws ArgumentOutOfRangeException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader On(string substring, Action<StringReader> action, int maxLength)
        {
            var index = Stroke.IndexOf(substring, Index, maxLength, StringComparison.Ordinal);
            if (index != -1)
            {
                var oldIndex = Index;
                Index = index + substring.Length;
                action(this);
                Index = oldIndex;
            }
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader ReturnOnStart()
        {
            Index = 0;
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader Skip(int count)
        {
            Index += count;
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader SkipTo(int index)
        {
            Index = index;
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader SkipToEnd()
        {
            Index = Stroke.Length;
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader MoveBack(int count)
        {
            Index -= count;
            return this;
        }

        /// <summary>
        /// Searches backward from the cursor, including the char at the cursor and clamped to the
        /// last char. The cursor ends just after the found char, or at 0 when there is none. For
        /// "ab cd" with Index 4, a space is found at position 2 and Index becomes 3. Nothing
        /// happens when Index is already 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader MoveBackUntil(char c)
        {
            if (Index > 0)
            {
                var index = Stroke.LastIndexOf(c, Math.Min(Index, Stroke.Length - 1));
                Index = (index == -1) ? 0 : index + 1;
            }

            return this;
        }

        /// <summary>
        /// Moves just past the next c, or to the end when c does not occur; a reader already at the
        /// end is left alone.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader SkipAfter(char c)
        {
            if (HasCurrent)
            {
                var index = Stroke.IndexOf(c, Index);
                Index = (index == -1) ? Stroke.Length : index + 1;
            }

            return this;
        }

        /// <summary>
        /// The cursor lands after the whole match, so SkipAfter("Table ") on "Table 7" leaves it on
        /// '7'.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader SkipAfter(string s)
        {
            if (HasCurrent)
            {
                var index = Stroke.IndexOf(s, Index, StringComparison.Ordinal);
                Index = (index == -1) ? Stroke.Length : index + s.Length;
            }

            return this;
        }

        /// <summary>
        /// Stops on the first digit. If no digit remains, ReadNext eventually returns false and the
        /// cursor rests at Stroke.Length.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader SkipUntilDigit()
        {
            while (HasCurrent)
            {
                if (Current.IsDigit())
                    break;

                if (!ReadNext())
                    break;
            }

            return this;
        }

        /// <summary>
        /// Same loop as SkipUntilDigit, but it also passes over '0', so it lands on the first digit
        /// from 1 to 9.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader SkipUntiNonZeroDigit()
        {
            while (HasCurrent)
            {
                if (Current.IsNonZeroDigit())
                    break;

                if (!ReadNext())
                    break;
            }

            return this;
        }

        /// <summary>
        /// Only the plain space char counts; tabs and other whitespace stop the loop.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader SkipSpaces()
        {
            while (HasCurrent)
            {
                if (Current != ' ')
                    break; 

                if (!ReadNext())
                    break;
            }

            return this;
        }

        /// <summary>
        /// Пропускает все символы до начала integer'a, ридает его, сикает до первого символа после integer'a и вызывает action с ридед интом
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader ReadInt(Action<int> onReaded)
        {
            // ReadInt() returns null when no digit remains, and .Value then throws
            // InvalidOperationException, so the action runs only when a number was found.
            onReaded(ReadInt().Value);
            return this;
        }

        /// <summary>
        /// Пропускает все символы до начала integer'a, ридает его, сикает до первого символа после integer'a и вызывает action с ридед инт64
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader ReadLong(Action<long> onReaded)
        {
            // Same precondition as the int callback version: with no digit left, .Value throws
            // before onReaded is called.
            onReaded(ReadLong().Value);
            return this;
        }

        /// <summary>
        /// Пропускает все символы до начала integer'a, ридает его, сикает до первого символа после integer'a и запоминает в out параметре ridedInt, можно в нулабл
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader ReadInt(out int? res)
        {
            // Unlike the callback versions this does not throw; res is null when no digit was
            // found.
            res = ReadInt();
            return this;
        }

        /// <summary>
        /// Пропускает все символы до начала integer'a, ридает его, сикает до первого символа после integer'a и возвращает ридед инт, можно нулл
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int? ReadInt()
        {
            return SkipUntilDigit().ReadIntFromCurrent();
        }

        /// <summary>
        /// Пропускает все символы до начала long'a, ридает его, сикает до первого символа после long'a и возвращает ридед инт64, можно нулл
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public long? ReadLong()
        {
            return SkipUntilDigit().ReadLongFromCurrent();
        }

        /// <summary>
        /// Если в начале трейлинг зиро - пропускает их, ридает integer
        /// и сикает до первого после инта не цыфры и не точки
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int? ReadIntFromCurrent(bool skipZeros = true)
        {
            var nullableLong = ReadLongFromCurrent(skipZeros);
            // Narrows with a plain cast; null passes through as null.
            return nullableLong.HasValue ? (int)nullableLong.Value : (int?)null;
        }

        /// <summary>
        /// Если в начале трейлинг зиро - пропускает их, ридает long
        /// и сикает до первого после лонга не цыфры и не точки
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public long? ReadLongFromCurrent(bool skipZeros = true)
        {
            long? result = null;
            // result stays null until a digit is consumed. A cursor on a non-digit, or on a
            // separator that fails the three-digit test, therefore returns null with the cursor
            // unmoved.
            while (HasCurrent && Current.IsDigitPointOrComma())
            {
                // точка или запятая, после которой идут 3 цифры - разделитель тысяч, иначе число закончилось
                if (Current == ',' || Current == '.')
                {
                    // "1,234" passes and reads as 1234. In "1.5" or "12,50" fewer than three
                    // digits follow, so the number ends at the separator and the cursor is left on
                    // it. By the same rule "1.234" is read as 1234, not as a fraction.
                    if (!HasNext || !NextChar.IsDigit() || !HasNextNext || !NextNext.IsDigit() || !HasNextNextNext || !NextNextNext.IsDigit())
                        break;

                    // Steps over the separator so the next line adds the digit after it.
                    ReadNext();
                }

                // Each digit shifts the total one decimal place: "123" builds 1, then 12, then
                // 123.
                result = (result ?? 0) * 10 + (long)char.GetNumericValue(Current);
                ReadNext();

                // Stops early while the total is 0. With skipZeros false, "05" returns 0 and
                // leaves the cursor on '5', which ReadDoubleFromCurrent relies on to count a
                // leading fractional zero. With skipZeros true, zeros followed by more digits are
                // passed over, so "007" gives 7, while a lone "0" still gives 0.
                if (result == 0 && (!skipZeros || !HasCurrent || !Current.IsDigit()))
                    return 0;
            }

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader ReadUntil(char endChar, out string res)
        {
            res = ReadUntil(endChar);
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader ReadUntil(char endChar, Action<string> onReaded)
        {
            onReaded(ReadUntil(endChar));
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string ReadUntil(string stroke)
        {
            // Collects chars until Next(stroke) matches at the cursor, leaving the cursor on the
            // start of that match. Returns null if the match is already at the cursor or the end
            // comes first.
            return ReadUntil(x => x.Next(stroke));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string ReadUntil(char endChar)
        {
            // Returns the text between the cursor and the next endChar and leaves the cursor on
            // that endChar, so a following Skip(1) steps over it. Null is returned when the cursor
            // is already on endChar (cursor unchanged), when endChar does not occur (cursor jumps
            // to the end), or when nothing is left. The while runs at most once.
            while (HasCurrent)
            {
                if (endChar == Current)
                    return null;

                var index = Stroke.IndexOf(endChar, Index);
                if (index == -1)
                {
                    Index = Stroke.Length;
                    return null;
                }

                var str = Stroke.Substring(Index, index - Index);
                Index += str.Length;
                return str;
            }

            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string ReadWord()
        {
            // Reads up to the next space or to the end and leaves the cursor on the space. Returns
            // null if the cursor is on a space or at the end, so SkipSpaces usually comes first.
            while (HasCurrent)
            {
                if (Current == ' ')
                    return null;

                var index = Stroke.IndexOf(' ', Index);
                var str = Stroke.Substring(Index, (index != -1) ? index - Index : Stroke.Length - Index);
                Index += str.Length;
                return str;
            }

            return null;
        }

        /// <summary>
        /// скипнет все до конца строки, не передвигая работу счетчика
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string ReadToEnd()
        {
            // Returns null, not an empty string, when the cursor is at or past the end.
            return Index < Stroke.Length ? Stroke.Substring(Index, Stroke.Length - Index) : null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader ReadUntil(Func<StringReader, bool> toBreak, Action<string> onReaded)
        {
            onReaded(ReadUntil(toBreak));
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string ReadUntil(Func<StringReader, bool> toBreak)
        {
            // Returns null without moving when nothing is left or when the break test already
            // holds at the cursor.
            if (!HasCurrent || toBreak(this))
                return null;

            var builder = new StringBuilder();
            do
            {
                builder.Append(Current);
                // If the end is reached before toBreak holds, the collected text is dropped and
                // null is returned, with the cursor at Stroke.Length.
                if (!ReadNext())
                    return null;
            }
            while (!toBreak(this));

            return builder.ToString();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader ReadUntil(int index, Action<string> onReaded)
        {
            onReaded(ReadUntil(index));
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string ReadUntil(int index)
        {
            // index is an absolute position: the text from the cursor up to but not including it
            // is returned, and the cursor moves there. HasNext requires at least two chars left,
            // so with one char remaining this returns null. An index past Stroke.Length makes
            // Substring throw.
            if (!HasNext || index <= Index)
                return null;

            var str = Stroke.Substring(Index, index - Index);
            Index = index;
            return str;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader ReadDouble(Action<double> onReaded)
        {
            onReaded(ReadDouble());
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public double ReadDouble()
        {
            // Unlike ReadInt, this returns 0 rather than null when no digit remains.
            return SkipUntilDigit().ReadDoubleFromCurrent();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public double ReadDoubleFromCurrent(bool skipOne)
        {
            if (skipOne)
            {
                // Steps over one char, with no bounds check, before reading.
                Index++;
            }

            return ReadDoubleFromCurrent();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public double ReadDoubleFromCurrent()
        {
            if (!HasCurrent)
                return 0;

            // The cursor must be on a digit here. Otherwise ReadIntFromCurrent returns null and
            // .Value throws InvalidOperationException.
            int ret1 = ReadIntFromCurrent().Value;
            int n = 0;

            // the fractional part needs a point or comma followed by a digit
            if (!HasCurrent || !Current.IsPointOrComma() || !HasNext || !NextChar.IsDigit())
                return ret1;

            // Reads the fraction with skipZeros false so a leading zero is not lost: for "1.05"
            // this call stops after the '0' and returns 0.
            int ret2 = Skip(1).ReadIntFromCurrent(false).Value;
            // A leading zero in the fraction is counted in n, and the digits after it are read by
            // a second call.
            if (ret2 == 0)
            {
                n += 1;
                ret2 = ReadIntFromCurrent(false).Value;
            }

            // A fraction whose digits give 0, as in "3.00", adds nothing to the whole part.
            if (ret2 == 0)
                return ret1;

            // Divides the fraction by 10 raised to its digit count plus the counted zero. "12.5"
            // gives 12 + 5/10 = 12.5, "1.05" gives 1 + 5/10^(1+1) = 1.05, and "2.50" gives 2 +
            // 50/100 = 2.5.
            return ret1 + ret2 / Math.Pow(10, Math.Floor(Math.Log10(ret2) + 1 + n));
        }

        /// <summary>
        /// Проверяет, есть ли в конце строки substring
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ContainsNext(string s, int maxCharsToCheck)
        {
            // Searches only maxCharsToCheck chars from the cursor and never moves it. The cursor
            // plus that count must stay within Stroke, or IndexOf throws.
            return Stroke.IndexOf(s, Index, maxCharsToCheck, StringComparison.Ordinal) != -1;
        }

        /// <summary>
        /// Проверяет, есть ли в конце строки substring
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ContainsNext(string s)
        {
            // Looks anywhere from the cursor to the end, not only at the cursor; Next(string)
            // tests for an exact match at the cursor.
            return Stroke.IndexOf(s, Index, StringComparison.Ordinal) != -1;
        }

        /// <summary>
        /// Проверяет, есть ли в конце строки char
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ContainsNext(char c)
        {
            return Stroke.IndexOf(c, Index) != -1;
        }

        /// <summary>
        /// Проверяет, совпадают ли символы с начала строки со строкой
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Next(string s)
        {
            // Compares ordinally, char by char, at the cursor without moving it; returns false
            // when s would run past the end.
            if (s.Length + Index > Stroke.Length)
                return false;

            for (int i = 0; i < s.Length; i++)
            {
                if (Stroke[Index + i] != s[i])
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Проверяет, является ли текущий символ параметром
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Next(char c)
        {
            return HasCurrent && Current == c;
        }


        /// <summary>
        /// указывает счетчику на движение на count
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string ReadNext(int count)
        {
            // Takes up to count chars, fewer near the end, and advances by the number taken;
            // returns null when nothing is left. The while acts as an if.
            while (HasCurrent)
            {
                var str = Stroke.Substring(Index, Math.Min(Stroke.Length - Index, count));
                Index += str.Length;
                return str;
            }

            return null;
        }

        /// <summary>
        /// указывает счетчику на движение на 1, и говорит дальше двигаться или останавливаться
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ReadNext()
        {
            // Returns false both when the step lands on Stroke.Length and when the cursor was
            // already at or past it; this is what ends the skip loops. The step off the last char
            // still happens.
            if (Stroke.Length > Index)
            {
                Index++;
                return Stroke.Length != Index;
            }

            return false;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader ReadDateTime(string format, Action<DateTime?> onReaded)
        {
            onReaded(ReadDateTime(format));
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DateTime? ReadDateTime(string format = "yyyy/MM/dd H:mm:ss")
        {
            string str;
            // For formats of up to 19 chars, the text is taken up to the first colon plus the six
            // chars from that colon on. This covers a time ending in ":mm:ss" whatever the width
            // of the date and hour before it. Longer formats take exactly format.Length chars.
            if (format.Length <= 19)
            {
                // If ReadUntil returns null, string concatenation treats it as empty, so str is
                // just the six following chars.
                str = SkipSpaces().ReadUntil(':') + ReadNext(6);
            }
            else
            {
                str = SkipSpaces().ReadNext(format.Length);
            }
            //parse datetime
            if (DateTime.TryParseExact(str, format, System.Globalization.CultureInfo.InvariantCulture,
                System.Globalization.DateTimeStyles.None, out DateTime dt))
                return dt;

            // When the parse fails, one more char is appended and the parse is retried. The cursor
            // is not restored on failure, so it stays past the consumed text.
            if (DateTime.TryParseExact(str + ReadNext(1), format, System.Globalization.CultureInfo.InvariantCulture,
                System.Globalization.DateTimeStyles.None, out DateTime dt2))
                return dt2;

            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DateTime? ReadDateTime(params string[] formats)
        {
            // Each format is tried from the same starting position, and the first that parses
            // wins. If none parses, the cursor is left where the last attempt stopped.
            var index = Index;
            foreach (var format in formats)
            {
                SkipTo(index);
                var res = ReadDateTime(format);
                if (res != null)
                    return res;
            }

            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PlayerParsedData ReadPlayer(StrokesReader strokesReader)
        {
            return ReadPlayer(strokesReader.PlayersSorted);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PlayerParsedData ReadPlayer(List<PlayerParsedData> playersSorted)
        {
            // The first nickname in list order that matches at the cursor wins. With nicknames
            // "ab" and "abc", the list must hold "abc" first for the text "abc" to match it.
            // Returns null without moving when nothing matches.
            foreach (var player in playersSorted)
            {
                if (Next(player.Nickname))
                {
                    Skip(player.Nickname.Length);
                    return player;
                }
            }

            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Card ReadCard()
        {
            Card card;
            // Needs two chars at the cursor. It moves two only when Card.TryParse accepts them;
            // otherwise it returns null and leaves the cursor.
            if (!HasCurrent || !HasNext)
                return null;

            if (Card.TryParse(Current, NextChar, out card))
            {
                Index += 2;
                return card;
            }

            return null;
        }

        /// <summary>
        /// Works with 10 as digit
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Card ReadCardTenAsDigit()
        {
            // There are no bounds checks here, so at least two chars, or three for a ten, must
            // remain from the cursor.
            Card card;
            // In this form a ten is written as "10", so the suit is two chars ahead. The cursor
            // then advances 3, past the suit char.
            if (Current == '1')
            {
                if (Card.TryParse('T', NextNext, out card))
                {
                    Index += 3;
                    return card;
                }
            }
            else
            {
                if (Card.TryParse(Current, NextChar, out card))
                {
                    Index += 2;
                    return card;
                }
            }

            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader ReadGameNumber()
        {
            // Needs a non-null HandParseResult and a digit ahead; if either is missing, this
            // throws.
            HandParseResult.GameNumber = ReadLong().Value;

            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader ReadDatePlayed(string format = "yyyy/MM/dd H:mm:ss")
        {
            HandParseResult.DatePlayed = ReadDateTime(format);

            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader ReadButtonSeatNumber()
        {
            // Keeps null in ButtonSeatNmb when no digit remains.
            HandParseResult.ButtonSeatNmb = ReadInt();

            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader ReadTableNameUntil(char c)
        {
            // ReadUntil returns null when c is absent or already at the cursor, and TrimEnd on
            // null then throws. On success the cursor is left on c.
            HandParseResult.TableName = ReadUntil(c).TrimEnd();

            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader ReadTableNameUntil(int index)
        {
            // Takes the text from the cursor up to the absolute position index, with trailing
            // whitespace trimmed.
            HandParseResult.TableName = ReadUntil(index).TrimEnd();

            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader ReadTableNameAfter(char c)
        {
            // Keeps the delimiter as the last char of the name, so c = ')' gives a name such as
            // "Name)". The cursor is still left on c, not after it. If c is absent, the name is
            // just c.
            HandParseResult.TableName = ReadUntil(c) + c;

            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader ReadTableSize()
        {
            HandParseResult.TableSize = ReadInt();

            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader ReadTableSizeAfter(char c)
        {
            // Jumps past the next c before looking for digits, so any digits before c are ignored.
            HandParseResult.TableSize = SkipAfter(c).ReadInt();

            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader ReadTableNumber()
        {
            HandParseResult.TableNumber = ReadInt();

            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader ReadTableNumberCurrent()
        {
            // Does not skip ahead to a digit; the cursor must already be on the number, or
            // TableNumber becomes null.
            HandParseResult.TableNumber = ReadIntFromCurrent();

            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader ReadRakeAfter(char c)
        {
            // Rake becomes 0, not null, when no digit follows c.
            HandParseResult.Rake = SkipAfter(c).ReadDouble();

            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader ReadRakeAfter(string s)
        {
            HandParseResult.Rake = SkipAfter(s).ReadDouble();

            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader ReadBuyin()
        {
            // Needs TournamentInfo to be non-null; BuyIn becomes 0 when no digit remains.
            HandParseResult.TournamentInfo.BuyIn = ReadDouble();

            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            // Debug view with '*' marking the cursor, so Index 2 on "abcd" gives "ab*cd". Insert
            // throws if Index is outside 0 to Length.
            return Stroke.Insert(Index, "*"); 
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader ReadTournamentId()
        {
            // Unlike ReadGameNumber, this stores null when no digit is found instead of throwing.
            HandParseResult.TournamentInfo.TournamentId = ReadLong();

            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader ReadTournamentRake()
        {
            HandParseResult.TournamentInfo.Rake = ReadDouble();

            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader ReadTournamentCurrency()
        {
            // The currency sign must be at the cursor itself; no spaces are skipped first.
            HandParseResult.TournamentInfo.Currency = ReadCurrencyFromStart();

            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader ReadAnte()
        {
            // Ante, like the blind amounts below, becomes 0 when no digit remains.
            HandParseResult.Ante = ReadDouble();

            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader ReadSBAmount()
        {
            HandParseResult.SBAmount = ReadDouble();

            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader ReadBBAmount()
        {
            HandParseResult.BBAmount = ReadDouble();

            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader ReadCurrency()
        {
            HandParseResult.Currency = ReadCurrencyFromStart();

            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Currencies? ReadCurrencyFromStart()
        {
            // Only the char at the cursor is tested, with no end check, so the cursor must be
            // inside Stroke. On a match the cursor moves one past the sign; otherwise null is
            // returned and the cursor does not move.
            if (Current == '$')
            {
                ReadNext();
                return Currencies.Dollar;
            }
            if (Current == '€')
            {
                ReadNext();
                return Currencies.Euro;
            }
            if (Current == '£')
            {
                ReadNext();
                return Currencies.Pound;
            }
            if (Current == '¥')
            {
                ReadNext();
                return Currencies.Yuan;
            }
            if (Current == '₹')
            {
                ReadNext();
                return Currencies.IndianRupee;
            }

            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PlayerParsedData ReadHeroPlayer(List<PlayerParsedData> playersSorted)
        {
            var player = ReadPlayer(playersSorted);
            // Throws NullReferenceException when no nickname matches, because ReadPlayer then
            // returns null. On success the player is flagged as hero and the nickname is copied
            // into HandParseResult.
            player.IsHero = true;

            HandParseResult.HeroName = player.Nickname;

            return player;
        }
    }
}
