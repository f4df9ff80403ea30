using Gurock.SmartInspect;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Common
{
    //перечисляет items, перескакивая через ошибочные
    public class TryCatchEnumerator<T> : IEnumerator<T>
    {
        readonly IEnumerable<T> items;
        readonly SessionAdvanced log;
        IEnumerator<T> enumerator;
        T current;

        public TryCatchEnumerator(IEnumerable<T> items, SessionAdvanced log = null)
        {
            this.items = items;
            this.log = log;
            enumerator = items.GetEnumerator();
        }

        public bool MoveNext()
        {
            var isOk = false;
            while (!isOk)
            {
                try
                {
                    if (enumerator.MoveNext())
                    {
                        isOk = true;
                        current = enumerator.Current;
                        continue;
                    }
                    else
                        return false;
                }
                catch (Exception ex)
                {
                    log?.LogExceptionUnique(
                        string.Format("in IEnumerator<{0}>.MoveNext", typeof(T).Name),
                        ex, null, Level.Warning);
                    continue;
                }
            }
            return true;
        }

        public void Reset()
        {
            enumerator?.Dispose();
            enumerator = items.GetEnumerator();
        }

        public T Current
        {
            get
            {
                return current;
            }
        }

        object IEnumerator.Current
        {
            get
            {
                return Current;
            }
        }

        public void Dispose()
        {
            enumerator?.Dispose();
        }
    }
}
