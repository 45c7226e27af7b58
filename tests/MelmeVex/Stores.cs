using System;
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
		/// were added, read as the store reads a tree.
		/// </summary>
		public static BasicNodeData Node(UtilityStore store, TableBasic row, params string[] tables)
		{
			BasicTreeSchema schema = new BasicTreeSchema();
			foreach (string table in tables)
			{
				schema.my_child.Add(new BasicNodeSchema(store.GetTable(table), "IsDeleted = 0", "rowid"));
			}
			foreach (BasicNodeSchema s in schema.my_child)
			{
				s.my_child = schema.my_child;
			}
			BasicNodeData node = new BasicNodeData(row);
			node.my_child = store.Tree(schema, row.MyGuid).my_child;
			return node;
		}

		/// <summary>
		/// The live rows of a table below the row parent, in an order.
		/// </summary>
		public static ArrayList Rows(UtilityStore store, string table, string parent, string order)
		{
			BasicTreeSchema schema = new BasicTreeSchema();
			schema.my_child.Add(new BasicNodeSchema(store.GetTable(table), "IsDeleted = 0", order));
			ArrayList rows = new ArrayList();
			foreach (BasicNodeData n in store.Tree(schema, parent).my_child)
			{
				rows.Add(n.my_table);
			}
			return rows;
		}

		/// <summary>
		/// A packet of name, value pairs.
		/// </summary>
		public static Packet Pack(params object[] values)
		{
			Packet p = new Packet();
			for (int i = 0; i < values.Length; i += 2)
			{
				p[(string)values[i]] = values[i + 1];
			}
			return p;
		}

		/// <summary>
		/// A packet as a text column holds it.
		/// </summary>
		public static string Markup(params object[] values)
		{
			return "<Packet>" + Pack(values).MarkupOut(false) + "</Packet>";
		}

		public static TableBasic Profile(UtilityStore store, string number, string first, string last)
		{
			return Add(store, "UserProfile", null, "CompanyNumber", number, "NameFirst", first, "NameLast", last);
		}

		/// <summary>
		/// A rate entry row of the account, as FormRateAccount adds it, with a rate for each band
		/// given as tag, rate pairs.
		/// </summary>
		public static TableBasic Rate(UtilityStore store, TableBasic account, DateTime date, params object[] bands)
		{
			RateEntry r = new RateEntry(date);
			for (int i = 0; i < bands.Length; i += 2)
			{
				r.Add(new RateBand((string)bands[i], "Band " + bands[i], (decimal)bands[i + 1]));
			}
			return Add(store, "RateEntry", account, "TheDate", r.date, "TheRate", r.rate);
		}

		/// <summary>
		/// The row as the store now holds it.
		/// </summary>
		public static TableBasic Reread(UtilityStore store, TableBasic row)
		{
			TableBasic t = store.GetTable(row.MyName);
			t.MyGuid = row.MyGuid;
			store.Read(t);
			return t;
		}
	}
}
