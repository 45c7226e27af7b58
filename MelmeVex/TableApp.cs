using Library;

namespace MelmeVex
{
	/// <summary>
	/// Copies an Application row into a packet.
	/// </summary>
	public class TableApp
	{
		public static void Pull(Packet p, TableBasic t)
		{
			p["GuidApp"] = t.MyGuid;
			p["FormData"] = t["FormData"].GetString();
		}
	}
}
