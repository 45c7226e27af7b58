using System;
using Library;

namespace DataNetCommon
{
	/// <summary>
	/// Amounts in words, as written on a cheque: 1234.5 to two places is
	/// "One Thousand Two Hundred Thirty-Four and 50/100".
	/// </summary>
	public class NumberToText
	{
		private NumberToText_en words = new NumberToText_en();

		/// <summary>
		/// The words of the language of a language key ("en", "en-US", ...). English is the one
		/// language written, and stands for any other.
		/// </summary>
		public static NumberToText FromLangKey(string lang_key)
		{
			return new NumberToText();
		}

		/// <summary>
		/// amount in words, rounded to places: the whole part in words, then the fraction over
		/// 10^places ("and 05/100"); no fraction for 0 places.
		/// </summary>
		public string Real(decimal amount, int places)
		{
			amount = Math.Round(amount, places);
			decimal whole = Math.Truncate(amount);
			string text = words.Integer((int)whole);
			if (places > 0)
			{
				decimal unit = 1;
				for (int i = 0; i < places; i++) unit *= 10;
				int part = (int)(Math.Abs(amount - whole) * unit);
				text += " and " + part.ToString().PadLeft(places, '0') + "/" + unit.ToString("0");
			}
			return text;
		}
	}
}
