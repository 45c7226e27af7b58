using System;
using System.Text;

namespace Library
{
	/// <summary>
	/// A card number as printed on receipts and reports: only its last four digits shown, in the
	/// groups of its card type.
	/// </summary>
	public class CreditCardNumber
	{
		private static readonly string[,] types =
		{
			{ "VISA", "Visa" },
			{ "MC", "MasterCard" },
			{ "AMEX", "American Express" },
			{ "DISC", "Discover" },
			{ "DINERS", "Diners Club" },
			{ "JCB", "JCB" },
		};

		/// <summary>
		/// The name of a card type code ("AMEX" gives "American Express"); an unknown code is its
		/// own name.
		/// </summary>
		public static string GetTypeName(string type)
		{
			for (int i = 0; i < types.GetLength(0); i++)
			{
				if (String.Compare(types[i, 0], type, true) == 0) return types[i, 1];
			}
			return type;
		}

		/// <summary>
		/// "**** **** **** 1234"; American Express numbers are grouped 4-6-5 ("**** ****** *1234").
		/// </summary>
		public static string Display(string number, string type)
		{
			StringBuilder digits = new StringBuilder();
			foreach (char c in number)
			{
				if (Char.IsDigit(c)) digits.Append(c);
			}
			for (int i = 0; i < digits.Length - 4; i++) digits[i] = '*';
			int[] groups = String.Compare(type, "AMEX", true) == 0 ? new int[] { 4, 10 } : new int[] { 4, 8, 12 };
			for (int i = groups.Length - 1; i >= 0; i--)
			{
				if (groups[i] < digits.Length) digits.Insert(groups[i], ' ');
			}
			return digits.ToString();
		}
	}

	/// <summary>
	/// A card's expiry date as the card shows it.
	/// </summary>
	public class CreditCardDate
	{
		/// <summary>
		/// "MM/yy" (April 2027 gives "04/27").
		/// </summary>
		public static string ToString(DateTime date)
		{
			return date.ToString("MM'/'yy");
		}
	}

	/// <summary>
	/// A card's security code as printed: never shown, one '*' for each character.
	/// </summary>
	public class CreditCardSecurity
	{
		public static string Display(string code)
		{
			return new string('*', code.Length);
		}
	}
}
