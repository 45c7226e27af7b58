using System;
using System.Collections;

namespace Library
{
	/// <summary>
	/// A row of a tree read from the store, with the rows that hang from it.
	/// </summary>
	public class BasicNodeData
	{
		public TableBasic my_table;
		public ArrayList my_child = new ArrayList();

		public BasicNodeData(TableBasic table)
		{
			my_table = table;
		}

		/// <summary>
		/// This node or the first node below it whose row has the key guid, or null.
		/// </summary>
		public BasicNodeData FindNode(string guid)
		{
			if (String.Compare(my_table.MyGuid, guid, true) == 0) return this;
			return BasicTreeData.FindNode(my_child, guid);
		}

		/// <summary>
		/// The child of the table named whose row is marked IsPrimary, else its first child of
		/// that table, or null.
		/// </summary>
		public BasicNodeData ChildPrimary(string name)
		{
			return BasicTreeData.ChildPrimary(my_child, name);
		}
	}

	/// <summary>
	/// The top rows of a tree read from the store.
	/// </summary>
	public class BasicTreeData
	{
		public ArrayList my_child = new ArrayList();

		public BasicNodeData FindNode(string guid)
		{
			return FindNode(my_child, guid);
		}

		public BasicNodeData ChildPrimary(string name)
		{
			return ChildPrimary(my_child, name);
		}

		internal static BasicNodeData FindNode(ArrayList nodes, string guid)
		{
			foreach (BasicNodeData n in nodes)
			{
				BasicNodeData f = n.FindNode(guid);
				if (f != null) return f;
			}
			return null;
		}

		internal static BasicNodeData ChildPrimary(ArrayList nodes, string name)
		{
			BasicNodeData first = null;
			foreach (BasicNodeData n in nodes)
			{
				if (String.Compare(n.my_table.MyName, name, true) == 0)
				{
					if (n.my_table["IsPrimary"].GetBoolean()) return n;
					if (first == null) first = n;
				}
			}
			return first;
		}
	}
}
