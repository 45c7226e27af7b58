using Library;

namespace MelmeVex
{
	/// <summary>
	/// Copies an Illustration row into a packet: its data (packet markup) as packets.
	/// </summary>
	public class TableIll
	{
		public static void Pull(Packet p, TableBasic t)
		{
			p["GuidIll"] = t.MyGuid;
			p["Comment"] = t["Comment"].GetString();
			p["DateActivity"] = t["DateActivity"].GetDateTime();
			p["SourceFunds"] = t["SourceFunds"].GetString();
			foreach (string name in new string[] { "DataIn", "DataOut", "DataOptPrint" })
			{
				Packet data = new Packet();
				string s = t[name].GetString();
				if (s.Length > 0)
				{
					data.MarkupIn(s, "Packet");
				}
				p[name] = data;
			}
		}
	}
}
