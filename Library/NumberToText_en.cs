/*
 * Spells a whole number by splitting it into groups of three digits, naming each group with
 * Hundreds plus its scale word, and joining the groups from the highest down. The public Integer
 * deals with zero and the sign, then hands the magnitude on as a long.
 */
using System;

namespace Library
{
	/// <summary>
	/// Whole numbers in English words, each word capitalised: 121 is "One Hundred Twenty-One",
	/// -5 is "Minus Five".
	/// </summary>
	public class NumberToText_en
	{
		private static string[] ones = { "Zero", "One", "Two", "Three", "Four", "Five", "Six", "Seven", "Eight", "Nine", "Ten",
			"Eleven", "Twelve", "Thirteen", "Fourteen", "Fifteen", "Sixteen", "Seventeen", "Eighteen", "Nineteen" };
		private static string[] tens = { "", "", "Twenty", "Thirty", "Forty", "Fifty", "Sixty", "Seventy", "Eighty", "Ninety" };
		private static string[] groups = { "", " Thousand", " Million", " Billion" };

		public string Integer(int n)
		{
			if (n == 0) return ones[0];
			// Negating as a long keeps Int32.MinValue from overflowing: -2147483648 becomes
			// 2147483648.
			if (n < 0) return "Minus " + Integer(-(long)n);
			return Integer((long)n);
		}

		private string Integer(long n)
		{
			string text = String.Empty;
			for (int g = 0; n > 0; g++, n /= 1000)
			{
				int part = (int)(n % 1000);
				// Each group goes in front of the words so far, and Trim drops the trailing space
				// of the lowest group. Empty groups are skipped: 1000005 gives "One Million Five".
				if (part > 0) text = (Hundreds(part) + groups[g] + " " + text).Trim();
			}
			return text;
		}

		private string Hundreds(int n)
		{
			string text = n >= 100 ? ones[n / 100] + " Hundred " : String.Empty;
			n %= 100;
			// Below twenty, ones gives the word; otherwise the tens word takes a hyphen and the
			// unit only when there is one: 45 gives "Forty-Five", 40 gives "Forty".
			if (n >= 20) text += tens[n / 10] + (n % 10 > 0 ? "-" + ones[n % 10] : String.Empty);
			else if (n > 0) text += ones[n];
			return text.Trim();
		}
	}
}
