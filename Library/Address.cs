using System;

namespace Library
{
	/// <summary>
	/// The street lines of an address on one line: "Line 1, Line 2", an empty line left out.
	/// </summary>
	public class AddressMultiline
	{
		public static string Assemble(string line1, string line2)
		{
			return AddressLocale.Join(new string[] { line1, line2 });
		}
	}

	/// <summary>
	/// The place of an address on one line: "City, State, Country, Zip", empty parts left out.
	/// </summary>
	public class AddressLocale
	{
		public static string Assemble(string city, string state, string country, string zip)
		{
			return Join(new string[] { city, state, country, zip });
		}

		/// <summary>
		/// The parts that have text, trimmed and joined with ", ".
		/// </summary>
		internal static string Join(string[] parts)
		{
			string text = String.Empty;
			foreach (string part in parts)
			{
				if (part.Trim().Length == 0) continue;
				if (text.Length > 0) text += ", ";
				text += part.Trim();
			}
			return text;
		}
	}
}
