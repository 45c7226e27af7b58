using Library;
using DataNetModule;

namespace MelmeVex
{
	/// <summary>
	/// Copies an Address row into a packet, each key starting with the prefix given ("Client", …):
	/// the lines and parts as stored, and the address put together (the locale form as
	/// ComposeData.Locale reads it).
	/// </summary>
	public class TableAddress
	{
		public static void Pull(Packet p, TableBasic t, string prefix, int locale_form)
		{
			ModuleData d = ModuleData.FromTable(t);
			p[prefix + "AddLine1"] = t["Address"].GetString();
			p[prefix + "AddLine2"] = t["Address2"].GetString();
			p[prefix + "Address"] = ComposeData.Address(d, string.Empty);
			p[prefix + "City"] = t["City"].GetString();
			p[prefix + "StateCode"] = t["StateCode"].GetString();
			p[prefix + "StateName"] = t["StateName"].GetString();
			p[prefix + "Country"] = t["Country"].GetString();
			p[prefix + "Zip"] = t["Zip"].GetString();
			p[prefix + "Locale"] = ComposeData.Locale(d, string.Empty, locale_form);
			p[prefix + "AddFull"] = ComposeData.AddFull(d, string.Empty, locale_form);
		}
	}
}
