/*
 * Persisted logging switches, each defaulting to off, loaded once and cached in the static I.
 */
using System;
using Common;
using ProtoBuf;

namespace ZenreVex.Config
{
    [Serializable]
    [Config]
    [ViewModel(typeof(ConfigViewModel))]
    [AutoView]
    [ProtoContract]
    public class ConfigLogging : SingleFileObject<ConfigLogging>
    {
        private static ConfigLogging i;

        public static ConfigLogging I => i ?? (i = new ConfigLogging().Load());

        /// <summary>
        /// IsRequired makes protobuf-net write the value even when it is false, the default it
        /// would otherwise skip.
        /// </summary>
        [ProtoMember(1, IsRequired = true)]
        public bool EnableHudLogging = false;

        [ProtoMember(2, IsRequired = true)]
        public bool EnableAutoImportLogging = false;

        [ProtoMember(3, IsRequired = true)]
        public bool EnableDatabaseLogging = false;

        [ProtoMember(4, IsRequired = true)]
        public bool IsPokerMasterLoggingEnabled = false;
    }
}
