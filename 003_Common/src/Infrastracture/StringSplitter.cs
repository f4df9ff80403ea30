/*
 * Splits a string on one character into a reusable buffer and exposes the parts through a
 * read-only list view, so a split allocates only the substrings and a small wrapper.
 * StringSplitter owns a single string array, and every Split overwrites it from index 0. A
 * SplittedStringArray returned earlier therefore shows the new parts once Split runs again, so
 * each result must be consumed or copied before the next call. Every part passes through
 * RemoveStrokeEndings before it is stored.
 */
namespace Common.Infrastracture
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.CompilerServices;

    public class StringSplitter
    {
        /// <summary>
        /// Shared by every result this instance returns; its length caps the number of parts, and a
        /// string with more parts makes Split throw IndexOutOfRangeException.
        /// </summary>
        private readonly string[] m_Buf;

        /// <summary>
        /// bufferSize is the most parts one Split can return.
        /// </summary>
        public StringSplitter(int bufferSize)
        {
            m_Buf = new string[bufferSize];
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SplittedStringArray Split(string str, char separator)
        {
            int arrIndex = 0;
            int pos = 0;
            int separatorPos;
            // Each pass stores the text before the next separator and moves past it; adjacent or
            // leading separators give empty parts, e.g. "a,,b" on ',' gives "a", "", "b".
            while (pos < str.Length && (separatorPos = str.IndexOf(separator, pos)) != -1)
            {
                m_Buf[arrIndex] = str.Substring(pos, separatorPos - pos).RemoveStrokeEndings();
                pos = separatorPos + 1;
                arrIndex++;
            }

            // Stores the text after the last separator; a trailing separator leaves pos at the
            // end, so "a," gives only "a", and an empty string gives zero parts.
            if (pos < str.Length)
            {
                m_Buf[arrIndex] = str.Substring(pos, str.Length - pos).RemoveStrokeEndings();
                arrIndex++;
            }
            // The view gets the buffer itself, and only its first arrIndex entries count; slots
            // past that still hold strings from earlier splits.
            return new SplittedStringArray(m_Buf, arrIndex);
        }
    }

    public partial class SplittedStringArray : IList<string>
    {
        private readonly string[] m_Buf;
        private readonly int m_Length;
        private readonly bool m_IsReadOnly;

        /// <summary>
        /// A read-only view of the first length entries of buf; the array is shared, not copied.
        /// </summary>
        public SplittedStringArray(string[] buf, int length)
        {
            m_Buf = buf;
            m_Length = length;
            m_IsReadOnly = true;
        }


        public int Count
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                return this.m_Length;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerator<string> GetEnumerator()
        {
            // Take stops at m_Length, so leftover entries from earlier splits are never
            // enumerated.
            return m_Buf.Take(m_Length).GetEnumerator();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Add(string item)
        {
            throw new NotImplementedException();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Clear()
        {
            throw new NotImplementedException();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Contains(string item)
        {
            throw new NotImplementedException();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CopyTo(string[] array, int arrayIndex)
        {
            throw new NotImplementedException();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Remove(string item)
        {
            throw new NotImplementedException();
        }

        public bool IsReadOnly
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                return this.m_IsReadOnly;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int IndexOf(string item)
        {
            throw new NotImplementedException();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Insert(int index, string item)
        {
            throw new NotImplementedException();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveAt(int index)
        {
            throw new NotImplementedException();
        }

        public string this[int index]
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                // The bound is Count, not the buffer length; e.g. with Count 3 and a buffer of 10,
                // index 5 throws InvalidOperationException.
                if (index >= Count)
                    throw new InvalidOperationException(
                        string.Format("Index {0} is out of bounds (count = {1})", index, Count));
                return this.m_Buf[index];
            }
            [MethodImpl(MethodImplOptions.NoInlining)] set
            {
                if (index >= Count)
                    throw new InvalidOperationException(
                        string.Format("Index {0} is out of bounds (count = {1})", index, Count));
                // Writes into the shared buffer, so the change shows through other views of the
                // same splitter and is overwritten by its next Split.
                this.m_Buf[index] = value;
            }
        }
    }
}
