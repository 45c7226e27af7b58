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
		public TableBasic GetTable(string name)
		{
			Table t = (Table)tables[name];
			if (t == null)
			{
				ArrayList columns = new ArrayList();
				using (SqliteDataReader r = Command("PRAGMA table_info(\"" + name + "\")").ExecuteReader())
				{
					while (r.Read()) columns.Add(r.GetString(1));
				}
				if (columns.Count == 0)
				{
					throw new Exception("Table \"" + name + "\" not found");
				}
				t = new Table(name, (string[])columns.ToArray(typeof(string)));
				tables[name] = t;
			}
			return t.Clone(false);
		}

		/// <summary>
		/// The rows that each query gives, one query after the other.
		/// </summary>
		public ArrayList Query(ArrayList items)
		{
			ArrayList rows = new ArrayList();
			foreach (QueryItem q in items)
			{
				ArrayList columns = new ArrayList();
				foreach (string c in q.Table.Columns)
				{
					if (Array.IndexOf(q.LeaveOut, c) == -1) columns.Add(c);
				}
				string sql = "SELECT " + String.Join(", ", (string[])columns.ToArray(typeof(string))) + " FROM " + q.Table.MyName;
				if (q.Where.Length > 0) sql += " WHERE " + Jet(q.Where);
				if (q.Order.Length > 0) sql += " ORDER BY " + q.Order;
				using (SqliteDataReader r = Command(sql).ExecuteReader())
				{
					while (r.Read())
					{
						TableBasic row = q.Table.Clone(false);
						for (int i = 0; i < r.FieldCount; i++)
						{
							row[r.GetName(i)].Load(r.GetValue(i));
						}
						rows.Add(row);
					}
				}
			}
			return rows;
		}

		/// <summary>
		/// Fills a row from the store by its key.
		/// </summary>
		public void Read(TableBasic t)
		{
			SqliteCommand c = Command("SELECT * FROM " + t.MyName + " WHERE MyGuid = @key");
			c.Parameters.AddWithValue("@key", t.MyGuid);
			using (SqliteDataReader r = c.ExecuteReader())
			{
				if (!r.Read())
				{
					throw new Exception("Row \"" + t.MyGuid + "\" not found in table \"" + t.MyName + "\"");
				}
				for (int i = 0; i < r.FieldCount; i++)
				{
					t[r.GetName(i)].Load(r.GetValue(i));
				}
			}
		}

		public void Insert(TableBasic t, string signature, string description, ArrayList limits)
		{
			Change(t, "Create", signature, description, limits);
		}

		public void Write(TableBasic t, string signature, string description, ArrayList limits)
		{
			Change(t, "Update", signature, description, limits);
		}

		public void Delete(TableBasic t, string signature, string description, ArrayList limits)
		{
			t["IsDeleted"].MyData = true;
			Change(t, "Delete", signature, description, limits);
		}

		/// <summary>
		/// Writes the changed fields of a row, without a LogBook entry.
		/// </summary>
		public void Update(TableBasic t, ArrayList limits)
		{
			Change(t, null, null, null, limits);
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
			}
			Read(t);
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
