using System;
using System.Collections.Generic;
using System.IO;
using Common;
using Newtonsoft.Json;
using ProtoBuf;
using ZenreVex.Common;
using ZenreVex.Database;

namespace ZenreVex.Config
{
    /// <summary>
    /// Auto import settings: the folders watched for new hand histories, archiving of imported
    /// files and import from another tracker's database.
    /// </summary>
    [Serializable]
    [ProtoContract]
    [Config]
    [ViewModel(typeof(ConfigAutoImportViewModel))]
    public class ConfigAutoImport : SingleFileObject<ConfigAutoImport>
    {
        private static ConfigAutoImport _instance;

        public static ConfigAutoImport I => _instance ?? (_instance = new ConfigAutoImport().Load());

        [ProtoMember(1)]
        public List<string> AutoImportFolders = new List<string>();

        [ProtoMember(2)]
        public string ArchiveDirectory = Path.Combine(Directories.Root, "Archive");

        [ProtoMember(3)]
        public bool EnableArchive;

        [ProtoMember(4)]
        public bool EnableImportFromSideTracker;

        [ProtoMember(5)]
        public string SideDatabaseName;

        /// <summary>
        /// Never null, as the settings page holds it (a null one there would read as a change).
        /// </summary>
        [ProtoMember(6)]
        public ServerConnection SideServerConnection = new ServerConnection();

        /// <summary>
        /// Hands played within this many minutes count as fresh.
        /// </summary>
        [ProtoMember(7, IsRequired = true)]
        public int FreshHandsPeriodMin = 60;

        [ProtoMember(8, IsRequired = true)]
        public int MonitorNewHandsIntervalMs = 1000;

        [ProtoMember(9, IsRequired = true)]
        public int ArchiveHandsIntervalMs = 60000;

        private Lazy<ISideTrackerService> _sideTrackerService;

        /// <summary>
        /// The side tracker found in SideDatabaseName on SideServerConnection, probed on first use
        /// of Value; Value is null when none is found.
        /// </summary>
        [JsonIgnore]
        [CompareIgnore]
        public Lazy<ISideTrackerService> SideTrackerService
        {
            get
            {
                if (_sideTrackerService == null)
                    ResetSideTrackerService();
                return _sideTrackerService;
            }
        }

        /// <summary>
        /// Forgets the probed side tracker, so the next use looks it up again with the current
        /// connection and database name.
        /// </summary>
        public void ResetSideTrackerService()
        {
            _sideTrackerService = new Lazy<ISideTrackerService>(() => SideTrackersHelper.GetSideTrackerService(SideServerConnection, SideDatabaseName));
        }
    }
}
