using ZenreVex;
using ZenreVex.Config;
using ZenreVex.DataView;
using ZenreVex.Poker;
using CalsaLiaLive;
using System;
using System.Runtime.CompilerServices;
using ZenreVex.Common;

namespace ZenreVex.Common
{
  public static class CurrencyExtensions
  {
    /// <summary>
    /// Divides by the target's ratio, so with EuroToUsdRatio 1.25 an amount of 100 gives 80 euros;
    /// a zero ratio yields infinity or NaN rather than an exception, since this is double division.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static double DollarTo(this int amount, Currencies currency)
    {
      switch (currency)
      {
        case Currencies.Dollar:
          return (double) amount;
        case Currencies.Euro:
          return (double) amount / ConfigCurrencies.I.EuroToUsdRatio;
        case Currencies.Pound:
          return (double) amount / ConfigCurrencies.I.PountToUsdRatio;
        case Currencies.Yuan:
          return (double) amount / ConfigCurrencies.I.YuanToUSDRatio;
        case Currencies.IndianRupee:
          return (double) amount / ConfigCurrencies.I.RupeeToUsdRatio;
        // Play money has no dollar value, so any amount becomes 0; Points and Chips reach the
        // default branch and throw.
        case Currencies.PlayMoney:
          return 0.0;
        default:
          throw new NotImplementedException();
      }
    }

    /// <summary>
    /// Same mapping as the int overload, without the widening cast.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static double DollarTo(this double amount, Currencies currency)
    {
      switch (currency)
      {
        case Currencies.Dollar:
          return amount;
        case Currencies.Euro:
          return amount / ConfigCurrencies.I.EuroToUsdRatio;
        case Currencies.Pound:
          return amount / ConfigCurrencies.I.PountToUsdRatio;
        case Currencies.Yuan:
          return amount / ConfigCurrencies.I.YuanToUSDRatio;
        case Currencies.IndianRupee:
          return amount / ConfigCurrencies.I.RupeeToUsdRatio;
        case Currencies.PlayMoney:
          return 0.0;
        default:
          throw new NotImplementedException();
      }
    }

    /// <summary>
    /// Throwing counterpart of ToCurrency: any unit outside the five listed, including
    /// AmountUnits.Chip, raises InvalidOperationException, so a PlayMoney value passed through
    /// ToAmountUnits does not map back.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Currencies ToCurrencyOrCatch(this AmountUnits units)
    {
      switch (units)
      {
        case AmountUnits.EUR:
          return Currencies.Euro;
        case AmountUnits.GBP:
          return Currencies.Pound;
        case AmountUnits.USD:
          return Currencies.Dollar;
        case AmountUnits.RMB:
          return Currencies.Yuan;
        case AmountUnits.INR:
          return Currencies.IndianRupee;
        default:
          throw new InvalidOperationException(string.Format("Can't amount unints {0} to currency. Probably rebuild stats required.", (object) units));
      }
    }

    /// <summary>
    /// Returns null instead of throwing for units with no matching currency.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Currencies? ToCurrency(this AmountUnits units)
    {
      if (units == AmountUnits.EUR)
        return new Currencies?(Currencies.Euro);
      if (units == AmountUnits.GBP)
        return new Currencies?(Currencies.Pound);
      if (units == AmountUnits.USD)
        return new Currencies?(Currencies.Dollar);
      if (units == AmountUnits.RMB)
        return new Currencies?(Currencies.Yuan);
      return units == AmountUnits.INR ? new Currencies?(Currencies.IndianRupee) : new Currencies?();
    }

    /// <summary>
    /// PlayMoney maps to AmountUnits.Chip; Points and Chips fall through to
    /// InvalidOperationException.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static AmountUnits ToAmountUnits(this Currencies currency)
    {
      if (currency == Currencies.Dollar)
        return AmountUnits.USD;
      if (currency == Currencies.Euro)
        return AmountUnits.EUR;
      if (currency == Currencies.Pound)
        return AmountUnits.GBP;
      if (currency == Currencies.PlayMoney)
        return AmountUnits.Chip;
      if (currency == Currencies.Yuan)
        return AmountUnits.RMB;
      if (currency == Currencies.IndianRupee)
        return AmountUnits.INR;
      throw new InvalidOperationException(string.Format("Can't convert currency {0} to amount units. Probably rebuild stats required.", (object) currency));
    }

    /// <summary>
    /// Multiplies by the source ratio; for example, 80 euros at EuroToUsdRatio 1.25 gives 100
    /// dollars. Points, PlayMoney and Chips all count as worth nothing.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static double ToDollar(this double value, Currencies currency)
    {
      if (currency == Currencies.Dollar)
        return value;
      if (currency == Currencies.Euro)
        return value * ConfigCurrencies.I.EuroToUsdRatio;
      if (currency == Currencies.Pound)
        return value * ConfigCurrencies.I.PountToUsdRatio;
      if (currency == Currencies.Yuan)
        return value * ConfigCurrencies.I.YuanToUSDRatio;
      if (currency == Currencies.IndianRupee)
        return value * ConfigCurrencies.I.RupeeToUsdRatio;
      if (currency == Currencies.Points)
        return 0.0;
      if (currency == Currencies.PlayMoney)
        return 0.0;
      if (currency == Currencies.Chips)
        return 0.0;
      throw new NotImplementedException();
    }

    /// <summary>
    /// Widens to double for the conversion and narrows the result back, so the output carries float
    /// precision.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static float ToDollar(this float value, Currencies currency)
    {
      return (float) ((double) value).ToDollar(currency);
    }

    /// <summary>
    /// The target currency is ConfigCurrencies.I.MainCurrency, read on each call.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static double InMainCurrency(this int value, Currencies from)
    {
      return ((double) value).ConvertCurrencies(from, ConfigCurrencies.I.MainCurrency);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static double ConvertCurrencies(this int value, Currencies from, Currencies to)
    {
      return ((double) value).ConvertCurrencies(from, to);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static float ConvertCurrencies(this float value, Currencies from, Currencies to)
    {
      return (float) ((double) value).ConvertCurrencies(from, to);
    }

    /// <summary>
    /// Equal currencies return the value untouched, which also keeps Points or PlayMoney amounts
    /// that the dollar pivot would zero or reject. Otherwise, for example 100 euros to pounds with
    /// ratios 1.25 and 1.6: 100 × 1.25 = 125 dollars, then 125 / 1.6 = 78.125 pounds. Converting
    /// into Points or Chips from any other currency throws in DollarTo.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static double ConvertCurrencies(this double value, Currencies from, Currencies to)
    {
      if (from == to)
        return value;
      return value.ToDollar(from).DollarTo(to);
    }

    /// <summary>
    /// Accepts only these exact single symbols; anything else, including the "Pt" that
    /// ToAbbreviation gives for Points, throws InvalidOperationException.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Currencies ReadCurrency(this string str)
    {
      if (str == "$")
        return Currencies.Dollar;
      if (str == "€")
        return Currencies.Euro;
      if (str == "£")
        return Currencies.Pound;
      if (str == "¥")
        return Currencies.Yuan;
      if (str == "₹")
        return Currencies.IndianRupee;
      throw new InvalidOperationException();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string ToAbbreviation(this Currencies currency)
    {
      if (currency == Currencies.Dollar)
        return "$";
      if (currency == Currencies.Euro)
        return "€";
      if (currency == Currencies.Pound)
        return "£";
      if (currency == Currencies.Yuan)
        return "¥";
      if (currency == Currencies.Points)
        return "Pt";
      if (currency == Currencies.IndianRupee)
        return "₹";
      // PlayMoney and Chips have no symbol, so callers get null for them.
      if (currency == Currencies.PlayMoney)
        return (string) null;
      if (currency == Currencies.Chips)
        return (string) null;
      throw new NotImplementedException();
    }

    /// <summary>
    /// Each listed Currency value has a Currencies counterpart; any other value throws
    /// NotImplementedException.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Currencies ToCurrencies(this Currency c)
    {
      switch (c)
      {
        case Currency.USD:
          return Currencies.Dollar;
        case Currency.EUR:
          return Currencies.Euro;
        case Currency.GBP:
          return Currencies.Pound;
        case Currency.RMB:
          return Currencies.Yuan;
        case Currency.Points:
          return Currencies.Points;
        case Currency.Chips:
          return Currencies.Chips;
        case Currency.INR:
          return Currencies.IndianRupee;
        default:
          throw new NotImplementedException();
      }
    }

    /// <summary>
    /// Inverse of ToCurrencies; Currencies.PlayMoney has no Currency value and throws
    /// NotImplementedException.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Currency ToCurrency(this Currencies c)
    {
      switch (c)
      {
        case Currencies.Dollar:
          return Currency.USD;
        case Currencies.Euro:
          return Currency.EUR;
        case Currencies.Pound:
          return Currency.GBP;
        case Currencies.Yuan:
          return Currency.RMB;
        case Currencies.Points:
          return Currency.Points;
        case Currencies.Chips:
          return Currency.Chips;
        case Currencies.IndianRupee:
          return Currency.INR;
        default:
          throw new NotImplementedException();
      }
    }
  }
}
