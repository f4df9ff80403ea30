/*
 * Puts text on the Windows clipboard; if that throws, the exception's full text is shown in a
 * message box and not rethrown.
 */
namespace Common.Helpers
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Windows;

    public class ClipboardHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Copy(string text)
        {
            try
            {
                Clipboard.SetText(text);
            }
            catch(Exception e)
            {
                MessageBox.Show(e.ToString());
            }
        }
    }
}
