using System;
using System.Collections;
using Library;

namespace DataNetWeb
{
	/// <summary>
	/// The clients of an agent's illustration tree: household heads, each with its illustrations.
	/// </summary>
	public class ProdClientList
	{
		public ArrayList Clients = new ArrayList();

		public void Add(ProdClientItem client)
		{
			Clients.Add(client);
		}

		/// <summary>
		/// Puts an illustration under the client it hangs from.
		/// </summary>
		public void Add(ProdIllItem ill)
		{
			foreach (ProdClientItem c in Clients)
			{
				if (c.MyGuid == ill.ParentGuid) c.Ills.Add(ill);
			}
		}
	}

	/// <summary>
	/// A client of the tree: the person (a household head), its household, its label.
	/// </summary>
	public class ProdClientItem
	{
		public string MyGuid;
		public string ParentGuid;
		public string Node;
		public ArrayList Ills = new ArrayList();

		public ProdClientItem(TableBasic person)
		{
			MyGuid = person.MyGuid;
			ParentGuid = person.ParentGuid;
			Node = person["Node"].GetString();
		}
	}

	/// <summary>
	/// An illustration of the tree: its key, the client it hangs from, its label and last activity.
	/// </summary>
	public class ProdIllItem
	{
		public string MyGuid;
		public string ParentGuid;
		public string Node;
		public DateTime DateActivity;

		public ProdIllItem(TableBasic ill)
		{
			MyGuid = ill.MyGuid;
			ParentGuid = ill.ParentGuid;
			Node = ill["Node"].GetString();
			DateActivity = ill["DateActivity"].GetDateTime();
		}
	}
}
