using System;
using System.Collections.Generic;
using Common;
using ProtoBuf;

namespace ZenreVex
{
    /// <summary>
    /// The versions whose first-run update step has already run.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class ConfigUpdates : SingleFileObject<ConfigUpdates>
    {
        private static ConfigUpdates _instance;

        public static ConfigUpdates I => _instance ?? (_instance = new ConfigUpdates().Load());

        [ProtoMember(1)]
        public List<string> RunnedVersions = new List<string>();

        public bool IsRunned(string version) => RunnedVersions.Contains(version);

        /// <summary>
        /// Records the version and saves.
        /// </summary>
        public void OnRunned(string version)
        {
            if (!RunnedVersions.Contains(version))
                RunnedVersions.Add(version);
            Save();
        }
    }
}
