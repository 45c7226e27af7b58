using Library;

namespace MelmeVex
{
	/// <summary>
	/// Copies an Identification row into a packet: the kind of document and its number, under
	/// prefix + "IDType" and prefix + "IDNumber".
	/// </summary>
	public class TableID
	{
		public static void Pull(Packet p, TableBasic t, string prefix)
		{
			p[prefix + "IDType"] = t["Type"].GetString();
			p[prefix + "IDNumber"] = t["Number"].GetString();
		}
	}
}
