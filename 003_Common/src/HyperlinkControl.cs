/*
 * Handles a click by passing the NavigateUri, as a string, to Process.Start so the system opens
 * it. The base OnClick is not called, so the standard hyperlink click handling does not run.
 */
using System;
using System.Windows;
using System.Windows.Documents;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace Common
{
    public class HyperlinkControl : Hyperlink
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnClick()
        {
            Object hyperlinkUri = this.GetValue(Hyperlink.NavigateUriProperty);
            // A missing NavigateUri gives null, and the click then does nothing.
            string hyperlinkUriString = hyperlinkUri == null ? null : hyperlinkUri.ToString();
            if (hyperlinkUriString != null)
            {
                // Open with default associated program
                Process.Start(hyperlinkUriString);
            }
        }
    }
}
