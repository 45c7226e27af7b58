using Library;

namespace MelmeVex
{
	/// <summary>
	/// Copies an EMail row into a packet: its address, under prefix + "EMail".
	/// </summary>
	public class TableEMail
	{
		public static void Pull(Packet p, TableBasic t, string prefix)
		{
			p[prefix + "EMail"] = t["Address"].GetString();
		}
	}
}
