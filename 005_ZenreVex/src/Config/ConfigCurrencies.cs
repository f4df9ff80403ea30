/*
 * Stores the main currency and the ratios of euro, pound, yuan and rupee to the US dollar,
 * persisted by protobuf field number and loaded lazily through I.
 */
using System;
using Common;
using ZenreVex.DataView;
using ZenreVex.Common;
using ZenreVex.Poker;
using ProtoBuf;

namespace ZenreVex.Config
{
[ProtoContract]
public class ConfigCurrencies : SingleFileObject<ConfigCurrencies>
{
    #region Singleton
    private static ConfigCurrencies _instance;

    public static AmountUnits MainUnits;

    public static ConfigCurrencies I
    {
        get
        {
            return _instance ?? (_instance = new ConfigCurrencies().Load());
        }
    }

    static ConfigCurrencies()
    {
        MainUnits = I.MainCurrency.ToAmountUnits();

        Workflow.EventAggregator.GetEvent<global::Common.CompositeEvents.SingletonChanged<ConfigCurrencies>>()
            .Subscribe(_ => MainUnits = I.MainCurrency.ToAmountUnits());
    }

    #endregion


    private double _euroToUsdRatio = 1.1;

    [ProtoMember(1)]
    public double EuroToUsdRatio
    {
        get { return _euroToUsdRatio; }
        set { _euroToUsdRatio = value; }
    }

    private double _pountToUsdRatio = 1.3;

    [ProtoMember(2)]
    public double PountToUsdRatio
    {
        get { return _pountToUsdRatio; }
        set { _pountToUsdRatio = value; }
    }

    private Currencies _mainCurrency = Currencies.Dollar;

    [ProtoMember(3)]
    public Currencies MainCurrency
    {
        get { return _mainCurrency; }
        set { _mainCurrency = value; }
    }

    private double _yuanToUSDRatio = YuanToUsdRatioEmbeded;

    [ProtoMember(4)]
    public double YuanToUSDRatio
    {
        get { return _yuanToUSDRatio; }
        set { _yuanToUSDRatio = value; }
    }

    private double _rupeeToUsdRatio = RupeeToUsdRatioEmbeded;

    [ProtoMember(5)]
    public double RupeeToUsdRatio
    {
        get { return _rupeeToUsdRatio; }
        set { _rupeeToUsdRatio = value; }
    }

    /// <summary>
    /// These are the initial values of the yuan and rupee fields: 1/66 is about 0.01515 per rupee
    /// and 1/6.63 is about 0.1508 per yuan.
    /// </summary>
    public const double RupeeToUsdRatioEmbeded = (1 / 66.0);
    public const double YuanToUsdRatioEmbeded = (1 / 6.63);
}

}
