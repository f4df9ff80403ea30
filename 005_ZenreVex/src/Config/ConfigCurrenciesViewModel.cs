/*
 * Lets the user edit currency exchange settings and copies them between the stored model and
 * bindable properties. SetModel fills the properties from the model, and GetModel writes them
 * back. Euro and pound ratios pass through unchanged. Rupee and yuan are stored per US dollar in
 * the model but shown inverted, as units per dollar. Every setter except AvailableCurrencieses
 * raises a change notification.
 */
using System.Collections.Generic;
using ZenreVex.Poker;

namespace ZenreVex.Config
{
    public class ConfigCurrenciesViewModel : ConfigViewModelBase<ConfigCurrencies>
    {
        public ConfigCurrenciesViewModel(ConfigCurrencies model, bool setModel = true, object parent = null) : base(model, setModel, parent)
        {
        }

	    private List<Currencies> availableCurrencieses;
	    private double euroToUsdRatio;
	    private double pountToUsdRatio;
	    private double uSDToIndianRupeeRatio;
	    private double uSDToYuanRatio;
	    private Currencies mainCurrency;

	    public override void SetModel(ConfigCurrencies model)
        {
			EuroToUsdRatio = model.EuroToUsdRatio;
			PountToUsdRatio = model.PountToUsdRatio;
			// The inverse is rounded to two decimals for display. For example, 0.012 becomes
			// 1/0.012 = 83.333, which is shown as 83.33. A zero ratio gives double infinity rather
			// than an exception.
			USDToIndianRupeeRatio = System.Math.Round(1 / model.RupeeToUsdRatio, 2);
			USDToYuanRatio = System.Math.Round(1 / model.YuanToUSDRatio, 2);
			MainCurrency = model.MainCurrency;
		}

		public override ConfigCurrencies GetModel(ConfigCurrencies model)
        {
            model.EuroToUsdRatio = EuroToUsdRatio;
            model.PountToUsdRatio = PountToUsdRatio;
            // The value is inverted back without rounding, so a load-then-save round trip can
            // shift the stored ratio slightly. For example, 83.33 gives 1/83.33 ≈ 0.0120005
            // instead of 0.012.
            model.YuanToUSDRatio = 1 / USDToYuanRatio;
            model.RupeeToUsdRatio = 1 / USDToIndianRupeeRatio;
            model.MainCurrency = MainCurrency;
            return model;
        }

	    /// <summary>
	    /// Not filled by SetModel and raises no change notification.
	    /// </summary>
	    public List<Currencies> AvailableCurrencieses
	    {
		    get { return availableCurrencieses; }
		    set { availableCurrencieses = value; }
	    }

	    public double EuroToUsdRatio
	    {
		    get { return euroToUsdRatio; }
		    set
		    {
			    euroToUsdRatio = value;
			    RaisePropertyChanged("EuroToUsdRatio");
		    }
	    }

	    public double PountToUsdRatio
	    {
		    get { return pountToUsdRatio; }
		    set
		    {
			    pountToUsdRatio = value;
			    RaisePropertyChanged("PountToUsdRatio");
		    }
	    }

	    public double USDToIndianRupeeRatio
	    {
		    get { return uSDToIndianRupeeRatio; }
		    set
		    {
			    uSDToIndianRupeeRatio = value;
			    RaisePropertyChanged("USDToIndianRupeeRatio");
		    }
	    }

	    public double USDToYuanRatio
	    {
		    get { return uSDToYuanRatio; }
		    set
		    {
			    uSDToYuanRatio = value;
			    RaisePropertyChanged("USDToYuanRatio");
		    }
	    }

	    public Currencies MainCurrency
	    {
		    get { return mainCurrency; }
		    set
		    {
			    mainCurrency = value;
			    RaisePropertyChanged("MainCurrency");
		    }
	    }
    }
}
