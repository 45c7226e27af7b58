using System;
using System.Collections;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;
using Library;
using Mono.Data.Sqlite;

namespace MelmeVex
{
	/// <summary>
	/// The module's store: the tables of Schema.sql in a SQLite database file, made when the file
	/// is new. Rows are read by queries and written with a signature and a description, which go
	/// to the row's LogBook; a deleted row is only marked IsDeleted. Conditions are given in Jet
	/// SQL, whose #date# literals become the stored date text.
	/// </summary>
	public class UtilityStore
	{
		private SqliteConnection connection;
		private Hashtable tables = new Hashtable(StringComparer.OrdinalIgnoreCase);
		public string Signature;

		public UtilityStore(string file, string signature)
		{
			bool create = !File.Exists(file);
			connection = new SqliteConnection("Data Source=" + file + ";Version=3");
			connection.Open();
			if (create)
			{
				using (StreamReader r = new StreamReader(typeof(UtilityStore).Assembly.GetManifestResourceStream("MelmeVex.Schema.sql")))
				{
					Command(r.ReadToEnd()).ExecuteNonQuery();
				}
			}
			Signature = signature;
		}

		/// <summary>
		/// An empty row of the named table.
		/// </summary>
		public TableBasic this[string name]
		{
			get { return GetTable(name); }
		}

		/// <summary>
		/// An empty row of the named table.
		/// </summary>
		public TableBasic GetTable(string name)
		{
			Table t = Prototype(name);
			if (t == null)
			{
				throw new Exception("Table \"" + name + "\" not found");
			}
			return t.Clone(false);
		}

		/// <summary>
		/// The named table with its columns as the database has them, or null.
		/// </summary>
		private Table Prototype(string name)
		{
			Table t = (Table)tables[name];
			if (t == null)
			{
				ArrayList columns = new ArrayList();
				using (SqliteDataReader r = Command("PRAGMA table_info(\"" + name + "\")").ExecuteReader())
				{
					while (r.Read()) columns.Add(r.GetString(1));
				}
				if (columns.Count == 0) return null;
				t = new Table(name, (string[])columns.ToArray(typeof(string)));
				tables[name] = t;
			}
			return t;
		}

		/// <summary>
		/// The rows that each query gives, one query after the other.
		/// </summary>
		public ArrayList Query(ArrayList items)
		{
			ArrayList rows = new ArrayList();
			foreach (QueryItem q in items)
			{
				rows.AddRange(Select(q, null));
			}
			return rows;
		}

		/// <summary>
		/// The rows of one query; with a parent key, only those that hang from that row.
		/// </summary>
		private ArrayList Select(QueryItem q, string parent)
		{
			ArrayList columns = new ArrayList();
			foreach (string c in q.Table.Columns)
			{
				if (Array.IndexOf(q.LeaveOut, c) == -1) columns.Add(c);
			}
			string where = Jet(q.Where);
			if (parent != null) where = "ParentGuid = @parent" + (where.Length > 0 ? " AND (" + where + ")" : "");
			string sql = "SELECT " + String.Join(", ", (string[])columns.ToArray(typeof(string))) + " FROM " + q.Table.MyName;
			if (where.Length > 0) sql += " WHERE " + where;
			if (q.Order.Length > 0) sql += " ORDER BY " + q.Order;
			SqliteCommand command = Command(sql);
			command.Parameters.AddWithValue("@parent", parent);
			ArrayList rows = new ArrayList();
			using (SqliteDataReader r = command.ExecuteReader())
			{
				while (r.Read())
				{
					TableBasic row = q.Table.Clone(false);
					Fill(row, r);
					rows.Add(row);
				}
			}
			return rows;
		}

		/// <summary>
		/// Fills a row from the store by its key.
		/// </summary>
		public void Read(TableBasic t)
		{
			if (!Find(t))
			{
				throw new Exception("Row \"" + t.MyGuid + "\" not found in table \"" + t.MyName + "\"");
			}
		}

		private bool Find(TableBasic t)
		{
			SqliteCommand c = Command("SELECT * FROM " + t.MyName + " WHERE MyGuid = @key");
			c.Parameters.AddWithValue("@key", t.MyGuid);
			using (SqliteDataReader r = c.ExecuteReader())
			{
				if (!r.Read()) return false;
				Fill(t, r);
				return true;
			}
		}

		/// <summary>
		/// Puts the values of the reader's row into the row's fields.
		/// </summary>
		private static void Fill(TableBasic t, SqliteDataReader r)
		{
			for (int i = 0; i < r.FieldCount; i++)
			{
				t[r.GetName(i)].Load(r.GetValue(i));
			}
		}

		public void Insert(TableBasic t, string signature, string description, ArrayList limits = null)
		{
			Change(t, "Create", signature, description, limits);
		}

		public void Write(TableBasic t, string signature, string description, ArrayList limits = null)
		{
			Change(t, "Update", signature, description, limits);
		}

		public void Delete(TableBasic t, string signature, string description, ArrayList limits = null)
		{
			t["IsDeleted"].MyData = true;
			Change(t, "Delete", signature, description, limits);
		}

		/// <summary>
		/// Writes the changed fields of a row, without a LogBook entry.
		/// </summary>
		public void Update(TableBasic t, ArrayList limits = null)
		{
			Change(t, null, null, null, limits);
		}

		/// <summary>
		/// The rows below the row rootGuid that the schema names: each node of the schema gives
		/// the rows of its table that hang from the row above and meet its condition, in its
		/// order, each with the rows of the node's children below it.
		/// </summary>
		public BasicTreeData Tree(BasicTreeSchema schema, string rootGuid)
		{
			BasicTreeData tree = new BasicTreeData();
			tree.my_child = Tree(schema.my_child, rootGuid);
			return tree;
		}

		private ArrayList Tree(ArrayList schema, string parentGuid)
		{
			ArrayList nodes = new ArrayList();
			foreach (BasicNodeSchema s in schema)
			{
				foreach (TableBasic row in Select(new QueryItem(s.Table, s.Where, s.Order), parentGuid))
				{
					BasicNodeData node = new BasicNodeData(row);
					node.my_child = Tree(s.my_child, row.MyGuid);
					nodes.Add(node);
				}
			}
			return nodes;
		}

		/// <summary>
		/// The rows of the queries that hang, through their parents, from the row root_guid.
		/// Each row found gets as its Tag the list of the rows above it, nearest first, up to the
		/// one that hangs from the root.
		/// </summary>
		public void RootQuery(BasicRootQuery query)
		{
			query.result = new ArrayList();
			foreach (TableBasic row in Query(query.q_list))
			{
				ArrayList chain = new ArrayList();
				TableBasic t = row;
				while (t != null && String.Compare(t.ParentGuid, query.root_guid, true) != 0)
				{
					t = Parent(t);
					if (t != null) chain.Add(t);
				}
				if (t != null)
				{
					row.Tag = chain;
					query.result.Add(row);
				}
			}
		}

		/// <summary>
		/// The row a row hangs from, or null where the store holds none.
		/// </summary>
		private TableBasic Parent(TableBasic t)
		{
			if (String.IsNullOrEmpty(t.ParentTable) || Prototype(t.ParentTable) == null) return null;
			TableBasic parent = GetTable(t.ParentTable);
			parent.MyGuid = t.ParentGuid;
			return Find(parent) ? parent : null;
		}

		/// <summary>
		/// The number of rows that each count finds, added up.
		/// </summary>
		public int Count(ArrayList items)
		{
			int count = 0;
			foreach (CountItem c in items)
			{
				count += Convert.ToInt32(Command("SELECT COUNT(" + c.Column + ") FROM " + c.Table + " WHERE " + Jet(c.Where)).ExecuteScalar());
			}
			return count;
		}

		/// <summary>
		/// The notes document of the given name, or an empty one.
		/// </summary>
		public XmlDocument GetSysNotes(string name)
		{
			SqliteCommand c = Command("SELECT Notes FROM SysNotes WHERE Name = @name");
			c.Parameters.AddWithValue("@name", name);
			XmlDocument doc = new XmlDocument();
			doc.LoadXml((string)c.ExecuteScalar() ?? "<" + name + "/>");
			return doc;
		}

		/// <summary>
		/// Writes a row in one transaction: its new LogBook entry (for an action), the row, and
		/// the checks of the limits; a check that fails undoes it all.
		/// </summary>
		private void Change(TableBasic t, string action, string signature, string description, ArrayList limits)
		{
			using (SqliteTransaction tr = connection.BeginTransaction())
			{
				if (action != null)
				{
					BasicLogEntry entry = new BasicLogEntry(action, MyConvert.ToString(DateTime.Now), signature, description);
					t["LogBook"].MyData = BasicLogBook.Add(t["LogBook"].GetString(), entry);
				}
				ArrayList names = new ArrayList();
				foreach (string c in t.Columns)
				{
					if (t[c].Changed) names.Add(c);
				}
				SqliteCommand command;
				if (action == "Create")
				{
					command = Command("INSERT INTO " + t.MyName + " (" + String.Join(", ", (string[])names.ToArray(typeof(string))) +
						") VALUES (@" + String.Join(", @", (string[])names.ToArray(typeof(string))) + ")");
				}
				else
				{
					string set = String.Empty;
					foreach (string n in names) set += (set.Length > 0 ? ", " : "") + n + " = @" + n;
					command = Command("UPDATE " + t.MyName + " SET " + set + " WHERE MyGuid = @MyGuid");
					command.Parameters.AddWithValue("@MyGuid", t.MyGuid);
				}
				foreach (string n in names)
				{
					object o = t[n].MyData;
					if (o is DateTime) o = MyConvert.ToString(o);
					if (o is bool) o = (bool)o ? 1L : 0L;
					command.Parameters.AddWithValue("@" + n, o ?? DBNull.Value);
				}
				if (names.Count > 0) command.ExecuteNonQuery();
				foreach (TableLimit l in limits ?? new ArrayList())
				{
					int count = 0;
					using (SqliteDataReader r = Command(Jet(l.Query)).ExecuteReader())
					{
						while (r.Read()) count++;
					}
					if (count < l.Min || count > l.Max)
					{
						throw new Exception("Table \"" + t.MyName + "\" limit: " + count + " rows where " + l.Min + " to " + l.Max + " may be");
					}
				}
				tr.Commit();
				foreach (string n in names) t[n].Changed = false;
			}
			// A new row is read back for the values the store gave the columns not set.
			if (action == "Create") Read(t);
		}

		private SqliteCommand Command(string sql)
		{
			return new SqliteCommand(sql, connection);
		}

		/// <summary>
		/// Jet SQL's #date# literals, outside quoted text, as quoted date text.
		/// </summary>
		private static string Jet(string sql)
		{
			return Regex.Replace(sql, "'(?:[^']|'')*'|#([^#']*)#", m =>
				m.Groups[1].Success ? "'" + MyConvert.ToString(MyConvert.ToDateTime(m.Groups[1].Value)) + "'" : m.Value);
		}
	}
}
