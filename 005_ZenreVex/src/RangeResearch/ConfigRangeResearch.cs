using System.Runtime.CompilerServices;
using Common;
using ProtoBuf;

namespace ZenreVex.RangeResearch
{
    [ProtoContract]
    public class ConfigRangeResearch : SingleFileObject<ConfigRangeResearch>
    {
        private static ConfigRangeResearch instance;

        public static ConfigRangeResearch I
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return instance ?? (instance = new ConfigRangeResearch().Load()); }
        }

        /// <summary>
        /// Tag 1 identifies this field in the saved file, so changing it would stop existing
        /// settings from loading.
        /// </summary>
        [ProtoMember(1)]
        public int ReportPopupProfileId;
    }
}
