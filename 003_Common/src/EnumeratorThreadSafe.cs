using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;

namespace Common
{
    /// <summary>
    /// Wraps an enumerator so that calls to MoveNext are serialized by a private lock.
    /// </summary>
    public class EnumeratorThreadSafe<T> : IEnumerator<T>
    {
        private readonly IEnumerator<T> _innerEnumerator;
        private readonly object _locker;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public EnumeratorThreadSafe(IEnumerator<T> innerEnumerator)
        {
            _locker = new object();
            _innerEnumerator = innerEnumerator;
        }

        public void Dispose()
        {
            _innerEnumerator.Dispose();
        }

        // NOTE: this method is not thread-safe, and you would need to
        //       wrap the entire while loop in a call to Monitor in order to
        //       make it completely thread-safe
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool MoveNext()
        {
            lock (_locker)
            {
                return _innerEnumerator.MoveNext();
            }
        }

        /// <summary>
        /// Reset, Current and Dispose are not locked, so a Current read can interleave with another
        /// thread's MoveNext.
        /// </summary>
        public void Reset()
        {
            _innerEnumerator.Reset();
        }
        public T Current
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _innerEnumerator.Current; }
        }
        object IEnumerator.Current
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Current; }
        }
    }
}
