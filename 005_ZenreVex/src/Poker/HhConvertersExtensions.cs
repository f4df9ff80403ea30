using Common;

namespace ZenreVex.Poker
{
    public static class HhConvertersExtensions
    {
        private static readonly EnumAttributesCache<HhConverters, NameAttribute> names = new EnumAttributesCache<HhConverters, NameAttribute>();

        /// <summary>
        /// The Name attribute of the converter, or the member name where none is set.
        /// </summary>
        public static string Name(this HhConverters converter)
        {
            return names.GetValue(converter)?.Name ?? converter.ToString();
        }

        /// <summary>
        /// No download page is known for the converters, so there is no link (null).
        /// </summary>
        public static string DownloadLinkEn(this HhConverters converter)
        {
            return null;
        }

        /// <summary>
        /// No download page is known for the converters, so there is no link (null).
        /// </summary>
        public static string DownloadLinkRu(this HhConverters converter)
        {
            return null;
        }
    }
}
