/*
 * Protobuf-serialized language setting kept as a single-file object, with a lazily loaded shared
 * instance. Only an explicit choice is stored; otherwise the helper's default applies.
 */
using Common;
using ZenreVex.Common;
using ProtoBuf;

namespace ZenreVex.Config
{
    [ProtoContract]
    public class ConfigLanguage : SingleFileObject<ConfigLanguage>
    {
        private static ConfigLanguage localCopy;

        [ProtoMember(1)]
        public Languages? CustomLanguage;

        public Languages Language
        {
            // A null CustomLanguage means the helper's default language is used.
            get { return CustomLanguage ?? LanguageHelper.GetDefaultLanguage(); }
        }

        public static ConfigLanguage I
        {
            // Loaded once on first access, then reused from the cache.
            get { return localCopy ?? (localCopy = new ConfigLanguage().Load()); }
        }
    }
}
