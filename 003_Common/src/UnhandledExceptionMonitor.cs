/*
 * Runs actions as tasks and reports their failures through one static event. StartTask wraps the
 * action in a task, attaches a continuation that runs only when the task faults, and then starts
 * it. The continuation passes the first inner exception to whatever handlers are subscribed at
 * that moment.
 */
namespace Common
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using System.Threading.Tasks;

    public class UnhandledExceptionMonitor
    {
        private static Action<Exception> _unhandledException;
    
        public static event Action<Exception> UnhandledException
        {
            [MethodImpl(MethodImplOptions.NoInlining)] add
            {
                // Lock-free subscribe: combines onto a snapshot and retries with CompareExchange
                // until no other thread changed the field in between, so concurrent adds are not
                // lost.
                Action<Exception> current = _unhandledException;
                Action<Exception> previous;
                do
                {
                    previous = current;
                    current = Interlocked.CompareExchange(ref _unhandledException, (Action<Exception>)Delegate.Combine(previous, value), previous);
                } while (current != previous);
            }
            [MethodImpl(MethodImplOptions.NoInlining)] remove
            {
                // Same retry loop as add, removing the handler from the snapshot.
                Action<Exception> current = _unhandledException;
                Action<Exception> previous;
                do
                {
                    previous = current;
                    current = Interlocked.CompareExchange(ref _unhandledException, (Action<Exception>)Delegate.Remove(previous, value), previous);
                } while (current != previous);
            }
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void StartTask(Action action)
        {
            StartTask(new Task(action));
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void StartTask(Task t)
        {
            // Excluding ran-to-completion and canceled leaves only the faulted case; when no
            // handler is subscribed, the failure is read but not reported.
            t.ContinueWith(tt => _unhandledException?.Invoke(tt.Exception?.InnerException), 
                TaskContinuationOptions.NotOnRanToCompletion | TaskContinuationOptions.NotOnCanceled | TaskContinuationOptions.ExecuteSynchronously);
            t.Start();
        }
    }
}
