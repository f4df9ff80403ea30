/*
 * Stats-building settings persisted with protobuf and loaded lazily through I; the attributes link
 * the class to ConfigStatsBuildingViewModel.
 */
using System;
using Common;
using ProtoBuf;

namespace ZenreVex.Config
{[Serializable]

[ProtoContract]
[ViewModel(typeof(ConfigStatsBuildingViewModel))]
[Config]
[AutoView]
public class ConfigStatsBuilding : SingleFileObject<ConfigStatsBuilding>
{
    #region Singleton
    private static ConfigStatsBuilding _instance;

    public static ConfigStatsBuilding I
    {
        get
        {
            return _instance ?? (_instance = new ConfigStatsBuilding().Load());
        }
    }
    #endregion

    /// <summary>
    /// IsRequired makes protobuf-net write these fields even when they hold their default values of
    /// false and 0.
    /// </summary>
    [ProtoMember(1, IsRequired = true)]
    public bool AutoHeroIsFishOr1RegLeft;

    [ProtoMember(2, IsRequired = true)]
    public int MaxBreakDuringSessionMin;

    [ProtoMember(3)]
    public bool ExcludePlayMoneyHandsFromStats;
}

}
