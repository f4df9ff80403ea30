using System.Linq;
using System.Reflection;
using ClientServerCommon;

namespace ZenreVex.Common.Providers
{
    /// <summary>
    /// Web addresses of the side software the HUD works with and of the release notes, in English
    /// and Russian where both exist. The server's version answer may replace them.
    /// </summary>
    public static class ExternalUrlProvider
    {
        public static string StarsHelperUrlEn = "http://tools.example/starshelper/en";
        public static string StarsHelperUrlRu = "http://tools.example/starshelper/ru";
        public static string SessionLordUrl = "http://tools.example/sessionlord";
        public static string IPokerToolsEn = "http://tools.example/ipokertools/en";
        public static string IPokerToolsRu = "http://tools.example/ipokertools/ru";
        public static string MPNToolsUrlEn = "http://tools.example/mpntools/en";
        public static string MPNToolsUrlRu = "http://tools.example/mpntools/ru";
        public static string WPNToolsUrlEn = "http://tools.example/wpntools/en";
        public static string WPNToolsUrlRu = "http://tools.example/wpntools/ru";
        public static string StarsCaptionUrlEn = "http://tools.example/starscaption/en";
        public static string StarsCaptionUrlRu = "http://tools.example/starscaption/ru";
        public static string PartyCaptionUrlEn = "http://tools.example/partycaption/en";
        public static string PartyCaptionUrlRu = "http://tools.example/partycaption/ru";
        public static string PacificCaptionUrlEn = "http://tools.example/pacificcaption/en";
        public static string PacificCaptionUrlRu = "http://tools.example/pacificcaption/ru";
        public static string TableOptimizerUrl = "http://tools.example/tableoptimizer";
        public static string TableTamerUrlEn = "http://tools.example/tabletamer/en";
        public static string TableTamerUrlRu = "http://tools.example/tabletamer/ru";
        public static string WhatsNewUrlEn = "http://www.vendor.example/whatsnew";
        public static string WhatsNewUrlRu = "http://www.vendor.example/ru/whatsnew";

        /// <summary>
        /// Every non-empty text member of the version answer named like one of the addresses
        /// above replaces that address.
        /// </summary>
        public static void ReadLinksFromVersionInfo(VersionInfo versionInfo)
        {
            if (versionInfo == null)
                return;

            var fields = typeof(ExternalUrlProvider).GetFields(BindingFlags.Public | BindingFlags.Static);
            foreach (var property in versionInfo.GetType().GetProperties().Where(x => x.PropertyType == typeof(string)))
            {
                var field = fields.FirstOrDefault(x => x.Name == property.Name);
                var link = property.GetValue(versionInfo) as string;
                if (field != null && !string.IsNullOrWhiteSpace(link))
                    field.SetValue(null, link);
            }
        }
    }
}
