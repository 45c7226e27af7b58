using System;
using Library;

namespace DataNetModule
{
	/// <summary>
	/// Names and addresses put together from the fields of a row. The fields are named with a
	/// prefix ("Office" reads OfficeAddress, OfficeCity, …; an empty prefix reads Address,
	/// City, …); a null field reads as empty text.
	/// </summary>
	public class ComposeData
	{
		private static string Field(ModuleData d, string name)
		{
			return MyConvert.ToString(d.GetField(name));
		}

		/// <summary>
		/// "First M. Last".
		/// </summary>
		public static string NameFull(ModuleData d, string prefix)
		{
			return PersonName.NameFull(Field(d, prefix + "NameFirst"), Field(d, prefix + "NameMiddle"), Field(d, prefix + "NameLast"));
		}

		/// <summary>
		/// "Last, First M.".
		/// </summary>
		public static string NameFullReverse(ModuleData d, string prefix)
		{
			return PersonName.NameFullReverse(Field(d, prefix + "NameFirst"), Field(d, prefix + "NameMiddle"), Field(d, prefix + "NameLast"));
		}

		/// <summary>
		/// "First Middle Last", the middle name written out.
		/// </summary>
		public static string NameFormal(ModuleData d, string prefix)
		{
			string name = String.Empty;
			foreach (string part in new string[] { "NameFirst", "NameMiddle", "NameLast" })
			{
				string s = Field(d, prefix + part).Trim();
				if (s.Length == 0) continue;
				if (name.Length > 0) name += " ";
				name += s;
			}
			return name;
		}

		/// <summary>
		/// The street lines, as AddressMultiline gives them.
		/// </summary>
		public static string Address(ModuleData d, string prefix)
		{
			return AddressMultiline.Assemble(Field(d, prefix + "Address"), Field(d, prefix + "Address2"));
		}

		/// <summary>
		/// City, state, country and zip, as AddressLocale gives them. Locale form 0 writes the
		/// state's code, any other form its name.
		/// </summary>
		public static string Locale(ModuleData d, string prefix, int locale_form)
		{
			string state = Field(d, prefix + (locale_form == 0 ? "StateCode" : "StateName"));
			return AddressLocale.Assemble(Field(d, prefix + "City"), state, Field(d, prefix + "Country"), Field(d, prefix + "Zip"));
		}

		/// <summary>
		/// The street lines, then the locale, joined with ", ".
		/// </summary>
		public static string AddFull(ModuleData d, string prefix, int locale_form)
		{
			return AddressMultiline.Assemble(Address(d, prefix), Locale(d, prefix, locale_form));
		}
	}
}
