/*
 * Runs an action and catches anything it throws, showing the caller's message followed by the
 * exception message in a message box.
 */
namespace Common.Helpers
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Windows;


    public class ErrorHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void TryOrShowError(Action action, string errorMessage)
        {
            try
            {
                action();
            }
            catch(Exception e)
            {
                MessageBox.Show($"{errorMessage}\nInternal Error: {e.Message}");
            }
        }
    }
}
