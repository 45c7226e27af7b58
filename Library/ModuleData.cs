using System;
using Library;

namespace DataNetModule
{
	/// <summary>
	/// A row of the store as the module reads it: each field as its exact type (long for every
	/// whole number, string, DateTime, decimal) or null. Setting a field sets the row's.
	/// </summary>
	public class ModuleData
	{
		private TableBasic row;

		private ModuleData(TableBasic row)
		{
			this.row = row;
		}

		public static ModuleData FromTable(TableBasic t)
		{
			return new ModuleData(t);
		}

		/// <summary>
		/// Gives a new row's own columns, the ones every row has, their empty values.
		/// </summary>
		public static void NewInternals(TableBasic t)
		{
			t.MyGuid = String.Empty;
			t.ParentTable = String.Empty;
			t.ParentGuid = String.Empty;
			t["IsDeleted"].MyData = false;
			t["Extension"].MyData = String.Empty;
			t["Node"].MyData = String.Empty;
			t["LogBook"].MyData = String.Empty;
		}

		public string ID
		{
			get { return row.MyGuid; }
		}

		public string Table
		{
			get { return row.MyName; }
		}

		public object GetField(string name)
		{
			object o = row[name].MyData;
			if (o is int || o is short || o is byte || o is bool) return Convert.ToInt64(o);
			if (o is double || o is float) return Convert.ToDecimal(o);
			return o;
		}

		/// <summary>
		/// The field converted to a type; null reads as the type's empty value.
		/// </summary>
		public object GetFieldAs(string name, Type type)
		{
			object o = GetField(name);
			if (o == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
			return Convert.ChangeType(o, type);
		}

		public bool IsNull(string name)
		{
			return row[name].IsNull;
		}

		public void SetField(string name, object value)
		{
			row[name].MyData = value;
		}
	}
}
