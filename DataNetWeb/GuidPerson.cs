using System;
using Library;

namespace DataNetWeb
{
	/// <summary>
	/// The keys of a person's place: the agent (user) it belongs to, its household and itself.
	/// </summary>
	public class GuidPerson
	{
		public string id_user;
		public string id_household;
		public string id_person;

		/// <summary>
		/// Reads the keys from a row that a root query found: the row, and the rows above it
		/// that the store left in its Tag (nearest first); the top one hangs from the agent.
		/// </summary>
		public void ParseChain(TableBasic row)
		{
			TableBasic top = row;
			foreach (TableBasic t in (System.Collections.ArrayList)row.Tag)
			{
				if (String.Compare(t.MyName, "Household", true) == 0) id_household = t.MyGuid;
				top = t;
			}
			if (String.Compare(row.MyName, "Person", true) == 0) id_person = row.MyGuid;
			id_user = top.ParentGuid;
		}
	}
}
