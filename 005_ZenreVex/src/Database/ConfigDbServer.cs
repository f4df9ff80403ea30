using System;
using System.IO;
using Common;
using ProtoBuf;
using ZenreVex.Config;

namespace ZenreVex.Database
{
    /// <summary>
    /// The PostgreSQL server and database the program works with: either the bundled server (run
    /// from DataDirectory) or a custom server chosen by the user. Loader sets it as the
    /// ConnectionProvider's IConnectionProvider.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class ConfigDbServer : SingleFileObject<ConfigDbServer>, IConnectionProvider
    {
        private static ConfigDbServer _instance;

        public static ConfigDbServer I => _instance ?? (_instance = new ConfigDbServer().Load());

        [ProtoMember(1)]
        public bool IsUsingCustomServer;

        [ProtoMember(2)]
        public ServerConnection CustomServerConnection;

        [ProtoMember(3)]
        public string CustomServerDatabaseName;

        [ProtoMember(4)]
        public ServerConnection BundledServerConnection = new ServerConnection { Host = "127.0.0.1", Port = 5432, User = "postgres", Timeout = "15", CommandTimeout = "300", PoolSize = 100 };

        [ProtoMember(5)]
        public string BundledServerDatabaseName = "CalsaLia3";

        /// <summary>
        /// The database cluster folder of the bundled server chosen by the user; null means the
        /// default folder.
        /// </summary>
        [ProtoMember(6)]
        public string CustomDataDirectory;

        public string DataDirectory => CustomDataDirectory ?? Path.Combine(Directories.Root, "Database");

        public ServerConnection ServerConnection => IsUsingCustomServer ? CustomServerConnection : BundledServerConnection;

        public string DatabaseName => IsUsingCustomServer ? CustomServerDatabaseName : BundledServerDatabaseName;

        /// <summary>
        /// Switches to the given custom server and database; the caller saves.
        /// </summary>
        public ConfigDbServer SetCustomServer(ServerConnection serverConnection, string databaseName)
        {
            IsUsingCustomServer = true;
            CustomServerConnection = serverConnection;
            CustomServerDatabaseName = databaseName;
            return this;
        }
    }
}
