/*
 * Opens a link by passing it as the argument to explorer.exe through ExternalExeHelper with the
 * optional log session; if that throws, a message asks the user to open the link manually.
 */
namespace Common.Helpers
{
    using Gurock.SmartInspect;
    using System.Runtime.CompilerServices;

    public class UrlHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void OpenUrl(string link, Session log = null)
        {
            ErrorHelper.TryOrShowError(() =>
            {
                ExternalExeHelper.StartProcessOrLog("explorer.exe", link, log);
            },
            string.Format("Can't open explorer. Please go to {0} manually.", link));
        }
    }
}
