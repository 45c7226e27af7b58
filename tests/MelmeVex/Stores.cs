using System.Collections;
using Library;
using MelmeVex;

namespace Tests.MelmeVex
{
	/// <summary>
	/// A store in a new database file, with rows put in and trees read out as a host does.
	/// </summary>
	public static class Stores
	{
		public static UtilityStore New()
		{
			return new UtilityStore(Temp.Folder() + "store.db", "Tester");
		}

		/// <summary>
		/// Inserts a row of the table below parent (if any), with values given as name, value
		/// pairs; gives it back as the store read it.
		/// </summary>
		public static TableBasic Add(UtilityStore store, string table, TableBasic parent, params object[] values)
		{
			TableBasic t = store.GetTable(table);
			t.New();
			if (parent != null)
			{
				t.ParentTable = parent.MyName;
				t.ParentGuid = parent.MyGuid;
			}
			for (int i = 0; i < values.Length; i += 2)
			{
				t[(string)values[i]].MyData = values[i + 1];
			}
			store.Insert(t, store.Signature, "Add", null);
			return t;
		}

		/// <summary>
		/// A row with the live rows of the given tables below it, and theirs, in the order they
		/// were added.
		/// </summary>
		public static BasicNodeData Node(UtilityStore store, TableBasic row, params string[] tables)
		{
			BasicNodeData node = new BasicNodeData(row);
			foreach (string table in tables)
			{
				ArrayList q = new ArrayList();
				q.Add(new QueryItem(store.GetTable(table), "IsDeleted = 0 AND ParentGuid = '" + row.MyGuid + "'", "rowid"));
				foreach (TableBasic child in store.Query(q))
				{
					node.my_child.Add(Node(store, child, tables));
				}
			}
			return node;
		}
	}
}
