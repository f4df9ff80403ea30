using System;
using System.Diagnostics;
using Gurock.SmartInspect;

namespace ZenreVex.Common
{
    public static class WebBrowserHelper
    {
        /// <summary>
        /// Opens the address in the default browser; a failure is written to the log instead of
        /// thrown.
        /// </summary>
        public static void OpenUrl(string url, Session log)
        {
            try
            {
                Process.Start(url);
            }
            catch (Exception e)
            {
                log?.LogException("WebBrowserHelper.OpenUrl " + url, e);
            }
        }
    }
}
