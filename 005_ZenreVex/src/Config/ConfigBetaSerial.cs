/*
 * Holds a single beta serial string, stored as protobuf field 1 and reached through I, which loads
 * the object from its file on first access.
 */
using System;
using Common;
using ProtoBuf;

namespace ZenreVex.Config
{
[Serializable]
[ProtoContract]
public class ConfigBetaSerial : SingleFileObject<ConfigBetaSerial>
{
    #region Singleton
    private static ConfigBetaSerial _instance;

    public static ConfigBetaSerial I
    {
        get
        {
            return _instance ?? (_instance = new ConfigBetaSerial().Load());
        }
    }
    #endregion

    [ProtoMember(1)]
    public string BetaSerial;
}
}
