using System.Collections;
using Library;

namespace MelmeVex
{
	/// <summary>
	/// Runs a part (the action) of a group plug-in, the assembly group.DLL of r_path, on a packet
	/// that also carries the part's parameter x as "Parameter". The plug-in reads the store through
	/// the host: the callback it is handed answers "Query" with the rows of the table named
	/// "Table" that meet "Where" (Jet SQL), in "Order", as the array "Row"; other actions go on to
	/// the caller's callback.
	/// </summary>
	public class UtilityPlugIn
	{
		public static void Indirect(string r_path, string group, string part, string x, UtilityStore store, Packet data)
		{
			Indirect(r_path, group, part, x, store, data, null);
		}

		public static void Indirect(string r_path, string group, string part, string x, UtilityStore store, Packet data, CallbackExternalAction callback)
		{
			data["Parameter"] = x;
			ExternalLoad.Invoke(r_path, group, data, part, delegate(string action, Packet q)
			{
				if (action == "Query")
				{
					ArrayList items = new ArrayList();
					items.Add(new QueryItem(store.GetTable(q.GetString("Table")), q.GetString("Where"), q.GetString("Order")));
					q["Row"] = store.Query(items);
				}
				else if (callback != null)
				{
					callback(action, q);
				}
			});
		}
	}
}
