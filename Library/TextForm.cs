using System;
using System.Globalization;

namespace Library
{
	/// <summary>
	/// Numbers and money as text for people to read, and the formats of currencies named by
	/// their ISO code ("USD", "EUR", …).
	/// </summary>
	public class TextForm
	{
		public static NumberFormatInfo CurrencyInfoCurrent
		{
			get { return CultureInfo.CurrentCulture.NumberFormat; }
		}

		/// <summary>
		/// The region whose currency has this code, the current one first; null when none has.
		/// </summary>
		private static RegionInfo FindRegion(string code)
		{
			if (String.Compare(RegionInfo.CurrentRegion.ISOCurrencySymbol, code, true) == 0) return RegionInfo.CurrentRegion;
			foreach (CultureInfo c in CultureInfo.GetCultures(CultureTypes.SpecificCultures))
			{
				RegionInfo r;
				try
				{
					r = new RegionInfo(c.Name);
				}
				catch (ArgumentException)
				{
					continue;
				}
				if (String.Compare(r.ISOCurrencySymbol, code, true) == 0) return r;
			}
			return null;
		}

		/// <summary>
		/// The current culture's money format with the currency's own symbol; a code that no
		/// region uses gives the current format unchanged.
		/// </summary>
		public static NumberFormatInfo GetCurrencyInfo(string code)
		{
			RegionInfo r = FindRegion(code);
			if (r == null || r.Equals(RegionInfo.CurrentRegion)) return CurrencyInfoCurrent;
			NumberFormatInfo info = (NumberFormatInfo)CurrencyInfoCurrent.Clone();
			info.CurrencySymbol = r.CurrencySymbol;
			return info;
		}

		/// <summary>
		/// The English name of the currency ("US Dollar"), or the code itself when no region uses
		/// it.
		/// </summary>
		public static string GetCurrencyName(string code)
		{
			RegionInfo r = FindRegion(code);
			return r == null ? code : r.CurrencyEnglishName;
		}

		/// <summary>
		/// The amount typed as money in this format; text that is not a number gives 0.
		/// </summary>
		public static decimal GetDecimal(string text, NumberFormatInfo info)
		{
			decimal d;
			return Decimal.TryParse(text, NumberStyles.Currency, info, out d) ? d : 0;
		}

		public static string SetDollar(decimal value, int decimals, NumberFormatInfo info)
		{
			return value.ToString("C" + decimals.ToString(), info);
		}

		public static string SetInteger(int value)
		{
			return value.ToString("N0", CultureInfo.CurrentCulture);
		}

		/// <summary>
		/// A rate given in percent (5.25 for 5.25%).
		/// </summary>
		public static string SetPercent(decimal value, int decimals, NumberFormatInfo info)
		{
			return (value / 100).ToString("P" + decimals.ToString(), info);
		}

		public static string SetPercent(decimal value, int decimals)
		{
			return SetPercent(value, decimals, CurrencyInfoCurrent);
		}
	}
}
