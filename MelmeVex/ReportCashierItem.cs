/*
 * Holds the table name, GUID, display name and signature of a person, created empty, copied from a
 * ReportMyInfo, or read from a table row.
 */
using System.Windows.Forms;
using Library;

namespace MelmeVex
{
	public class ReportCashierItem
	{
		public string the_table;
		public string the_guid;
		public string the_name;
		public string the_sig;

		public ReportCashierItem()
		{
			this.the_table = string.Empty;
			this.the_guid = string.Empty;
			this.the_name = string.Empty;
			this.the_sig = string.Empty;
		}

		public ReportCashierItem(ReportMyInfo i)
		{
			this.the_table = i.my_table;
			this.the_guid = i.my_guid;
			this.the_name = i.my_name;
			this.the_sig = i.my_sig;
		}

		/// <summary>
		/// From a row, the name comes from PersonName.NameFullReverse over the three name columns,
		/// and the signature comes from the Node column.
		/// </summary>
		public ReportCashierItem(TableBasic t)
		{
			this.the_table = t.MyName;
			this.the_guid = t.MyGuid;
			string gn_name_first = t["NameFirst"].GetString();
			string gn_name_middle = t["NameMiddle"].GetString();
			string gn_name_last = t["NameLast"].GetString();
			this.the_name = PersonName.NameFullReverse(gn_name_first, gn_name_middle, gn_name_last);
			this.the_sig = t["Node"].GetString();
		}
	}
}
