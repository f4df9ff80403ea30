/*
 * Splits a text file into hand-history blocks separated by blank or whitespace-only lines,
 * exposing each block as a StringBuilder whose trimmed lines are joined with "\n". The trimmed
 * lines of the block are also kept in CurrentHhStrokes. Each MoveNext call starts a fresh builder
 * and list and keeps reading lines until it has a block to return. Header lines recognised by
 * UnnecessaryStrokesHelper are dropped until the first kept line of that call.
 * ToHhStrokesEnumeration drives MoveNext and pairs each block with its lines as HhStrokes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using Common;

namespace ZenreVex.Import
{
    public class HhFromFileEnumerator : IEnumerator<StringBuilder>
    {
        private readonly string _filePath;
        /// <summary>
        /// Opened in the constructor and reopened by Reset; null-checked on every read, so a null
        /// enumerator simply ends the sequence.
        /// </summary>
        private IEnumerator<string> _fileLinesEnumerator;

        /// <summary>
        /// Reads the file's lines while other programs may still write to it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public HhFromFileEnumerator(string filePath)
        {
            _filePath = filePath;
            _fileLinesEnumerator = FileHelper.GetLinesEnumeratorShared(filePath);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            _fileLinesEnumerator?.Dispose();
        }

        public StringBuilder _current;

        public List<string> CurrentHhStrokes;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool MoveNext()
        {
            StringBuilder nextSb = null;
            bool existsCorrectLine = false;

            bool ReadLines()
            {
                // The local function captures nextSb and existsCorrectLine, so a block left
                // unfinished by a discarded one keeps accumulating in the same builder.
                while (_fileLinesEnumerator != null && _fileLinesEnumerator.MoveNext())
                {
                    if (string.IsNullOrWhiteSpace(_fileLinesEnumerator.Current))
                    {
                        if (CurrentHhStrokes.Count > 0)
                        {
                            // A block of one to four lines ends at a blank line and is thrown
                            // away, and reading goes on in the same call; three lines followed by
                            // a blank line are cleared, and the next block is read.
                            if (CurrentHhStrokes.Count < 5)
                            {
                                //incorrect hh strokes
                                CurrentHhStrokes.Clear();
                                nextSb.Clear();
                                continue;
                            }

                            _current = nextSb;
                            return true;
                        }

                        continue;
                    }

                    if (!existsCorrectLine)
                    {
                        if (UnnecessaryStrokesHelper.IsStrokeUnnecessary(_fileLinesEnumerator.Current))
                            continue;

                        existsCorrectLine = true;
                    }

                    // The same trimmed, BOM-stripped text goes into both the builder and the line
                    // list, so the two always match.
                    var aliasKeys = _fileLinesEnumerator.Current.Trim().RemoveBOM();
                    // The separator is added only between lines, so a five-line block holds four
                    // "\n".
                    if (CurrentHhStrokes.Count > 0)
                        nextSb.Append("\n");
                    nextSb.Append(aliasKeys);
                    CurrentHhStrokes.Add(aliasKeys);
                }

                // At end of file a pending block is returned whatever its size, because the
                // five-line minimum is checked only when a blank line closes a block.
                if (CurrentHhStrokes.Count > 0)
                {
                    _current = nextSb;
                    return true;
                }

                // Nothing pending at end of file leaves Current null and ends enumeration.
                _current = null;
                return false;
            }

            // A new list each call means HhStrokes handed out earlier keep their own lines instead
            // of sharing one list that is later refilled.
            CurrentHhStrokes = new List<string>();
            nextSb = new StringBuilder();
            existsCorrectLine = false;

            return ReadLines();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Reset()
        {
            // Only the line source is restarted; _current keeps the last block until the next
            // MoveNext.
            _fileLinesEnumerator.Dispose();
            _fileLinesEnumerator = FileHelper.GetLinesEnumeratorShared(_filePath);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<HhStrokes> ToHhStrokesEnumeration()
        {
            while (MoveNext())
                if (Current != null)
                    yield return new HhStrokes { Hh = Current, Strokes = CurrentHhStrokes };
        }

        public StringBuilder Current
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _current;
        }

        object System.Collections.IEnumerator.Current
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => Current;
        }
    }

    public class HhStrokes
    {
        public StringBuilder Hh;
        public List<string> Strokes;
    }
}
