using System;
using System.Collections;
using System.Text;

namespace Library
{
	/// <summary>
	/// A row of a table of the store: one field for each column, found by name whatever its
	/// case. Every table has the columns MyGuid (the key), ParentTable and ParentGuid (the row
	/// it hangs from), IsDeleted and LogBook.
	/// </summary>
	public class TableBasic
	{
		public string MyName;
		public object Tag;
		private string[] columns;
		private Hashtable fields;

		public TableBasic(string name, string[] columns)
		{
			MyName = name;
			this.columns = columns;
			fields = new Hashtable(StringComparer.OrdinalIgnoreCase);
			foreach (string c in columns)
			{
				fields[c] = new TableField();
			}
		}

		public TableField this[string name]
		{
			get
			{
				TableField f = (TableField)fields[name];
				if (f == null)
				{
					throw new Exception("Field \"" + name + "\" not in table \"" + MyName + "\"");
				}
				return f;
			}
		}

		public string[] Columns
		{
			get { return columns; }
		}

		public bool FieldTest(string name)
		{
			return fields.ContainsKey(name);
		}

		public string MyGuid
		{
			get { return (string)this["MyGuid"].MyData; }
			set { this["MyGuid"].MyData = value; }
		}

		public string ParentTable
		{
			get { return (string)this["ParentTable"].MyData; }
			set { this["ParentTable"].MyData = value; }
		}

		public string ParentGuid
		{
			get { return (string)this["ParentGuid"].MyData; }
			set { this["ParentGuid"].MyData = value; }
		}

		/// <summary>
		/// The condition that every live row of the table meets.
		/// </summary>
		public string WhereAll
		{
			get { return "IsDeleted = 0"; }
		}

		public BasicLogBook TheLogbook
		{
			get { return new BasicLogBook(this["LogBook"].GetString()); }
		}

		/// <summary>
		/// Makes this a new row: a key of its own, not deleted.
		/// </summary>
		public void New()
		{
			MyGuid = Guid.NewGuid().ToString();
			this["IsDeleted"].MyData = false;
		}

		/// <summary>
		/// A row of the same table; with data, holding the same values.
		/// </summary>
		public TableBasic Clone(bool data)
		{
			TableBasic t = (TableBasic)MemberwiseClone();
			t.fields = new Hashtable(StringComparer.OrdinalIgnoreCase);
			t.Tag = null;
			foreach (string c in columns)
			{
				TableField f = new TableField();
				if (data) f.Load(this[c].MyData);
				t.fields[c] = f;
			}
			return t;
		}

		/// <summary>
		/// The row's values as markup, to copy it or to see whether it changed.
		/// </summary>
		public string MarkupOut(TableModeMarkup mode)
		{
			StringBuilder sb = new StringBuilder("<" + MyName + ">");
			foreach (string c in columns)
			{
				sb.Append("<" + c + ">" + MyXMLEscape.Out(this[c].GetString()) + "</" + c + ">");
			}
			return sb.Append("</" + MyName + ">").ToString();
		}
	}

	/// <summary>
	/// A row of a table of the store, as the store reads it.
	/// </summary>
	public class Table : TableBasic
	{
		public Table(string name, string[] columns) : base(name, columns)
		{
		}
	}

	public enum TableModeMarkup { Copy }

	/// <summary>
	/// The value of one field of a row; Changed tells whether it was set since it was read.
	/// </summary>
	public class TableField
	{
		private object data;
		public bool Changed;

		public object MyData
		{
			get { return data; }
			set
			{
				data = value;
				Changed = true;
			}
		}

		/// <summary>
		/// Takes the value as read from the store (DBNull as null).
		/// </summary>
		public void Load(object value)
		{
			data = value is DBNull ? null : value;
			Changed = false;
		}

		public bool IsNull
		{
			get { return data == null; }
		}

		public string GetString()
		{
			return MyConvert.ToString(data);
		}

		public bool GetBoolean()
		{
			return MyConvert.ToBoolean(data);
		}

		public int GetInt32()
		{
			return MyConvert.ToInt32(data);
		}

		public long GetInt64()
		{
			return MyConvert.ToInt64(data);
		}

		public decimal GetDecimal()
		{
			return MyConvert.ToDecimal(data);
		}

		public DateTime GetDateTime()
		{
			return MyConvert.ToDateTime(data);
		}
	}
}
