/*
 * Holds database connection settings (a ServerConnection and a database name) as protobuf members,
 * exposed through one lazily created static instance.
 */
using System;
using ProtoBuf;
using System.Data.Common;
using Npgsql;

namespace Common
{
    [Serializable]
    [ProtoContract]
    public class ConfigDatabaseConnection : SingleFileObject<ConfigDatabaseConnection>, IConnectionProvider
    {
        private static ConfigDatabaseConnection _instance;

        public static ConfigDatabaseConnection I
        {
            // The first read creates an object, calls its Load and caches the result. Assigning
            // the property replaces the cached instance. Assigning null makes the next read load
            // again.
            get { return _instance ?? (_instance = new ConfigDatabaseConnection().Load()); }
            set { _instance = value; }
        }

        [ProtoMember(1)]
        public ServerConnection ServerConnection { get; set; }

        [ProtoMember(2)]
        public string DatabaseName { get; set; }
    }
}
