namespace Library
{
	/// <summary>
	/// One query of the store: the rows of a table that meet a condition, in an order, leaving
	/// out the named columns (large ones the caller does not read).
	/// </summary>
	public class QueryItem
	{
		public TableBasic Table;
		public string Where;
		public string Order;
		public string[] LeaveOut;

		public QueryItem(TableBasic table, string where, string order) : this(table, where, order, new string[0])
		{
		}

		public QueryItem(TableBasic table, string where, string order, string[] leave_out)
		{
			Table = table;
			Where = where;
			Order = order;
			LeaveOut = leave_out;
		}
	}

	/// <summary>
	/// A check the store makes after a change, before it keeps it: the query must give at least
	/// Min and at most Max rows, else the change is undone with a "Table limit" error.
	/// </summary>
	public class TableLimit
	{
		public int Min;
		public int Max;
		public string Query;

		public TableLimit(int min, int max, string query)
		{
			Min = min;
			Max = max;
			Query = query;
		}
	}
}
