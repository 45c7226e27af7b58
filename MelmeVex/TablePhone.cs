using Library;

namespace MelmeVex
{
	/// <summary>
	/// Copies a Phone row into a packet: its number as written, under prefix + "Phone".
	/// </summary>
	public class TablePhone
	{
		public static void Pull(Packet p, TableBasic t, string prefix)
		{
			p[prefix + "Phone"] = t["MyNumber"].GetString();
		}
	}
}
