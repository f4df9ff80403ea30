/*
 * Holds import settings that are persisted through the protobuf-tagged fields 1 and 2, plus fixed
 * memory limits and a player-cache save interval. The shared instance is created and loaded on the
 * first read of I, and that same instance is reused afterwards.
 */
using Common;
using ZenreVex.Config;
using ZenreVex.Model;
using System;
using ProtoBuf;

namespace ZenreVex.Import
{
    [ProtoContract]
    [Serializable]
    public class ConfigImport : SingleFileObject<ConfigImport>
    {
        [ProtoMember(1)]
        public int LastMonthsToImport;

        [ProtoMember(2)]
        public string LastImportDirectory;

        public const float MaxUsedMemoryLimit = 8000f;
        public const float MinAvailableMemoryLimit = 300f;

        public static int SavePlayersCacheIntervalSec;

        private static ConfigImport config;
        public static ConfigImport I => config = config ?? new ConfigImport().Load();

        static ConfigImport()
        {
            SavePlayersCacheIntervalSec = 600;
        }
    }
}
