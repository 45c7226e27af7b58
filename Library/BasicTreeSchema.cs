using System.Collections;

namespace Library
{
	/// <summary>
	/// The shape of a tree to read from the store: its top nodes.
	/// </summary>
	public class BasicTreeSchema
	{
		public ArrayList my_child = new ArrayList();
	}

	/// <summary>
	/// A node of a tree's shape: the rows of a table that hang from the row above, meet a
	/// condition and come in an order, with the nodes below them.
	/// </summary>
	public class BasicNodeSchema
	{
		public TableBasic Table;
		public string Where;
		public string Order;
		public ArrayList my_child = new ArrayList();

		public BasicNodeSchema(TableBasic table, string where, string order)
		{
			Table = table;
			Where = where;
			Order = order;
		}
	}

	/// <summary>
	/// Queries whose rows must hang, through their parents, from the row root_guid; the store
	/// puts the rows found in result.
	/// </summary>
	public class BasicRootQuery
	{
		public string root_guid;
		public ArrayList q_list = new ArrayList();
		public ArrayList result = new ArrayList();
	}

	/// <summary>
	/// A count of the store: the values of a column in the rows of a table that meet a condition.
	/// </summary>
	public class CountItem
	{
		public string Table;
		public string Column;
		public string Where;

		public CountItem(string table, string column, string where)
		{
			Table = table;
			Column = column;
			Where = where;
		}
	}
}
