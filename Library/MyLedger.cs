using System.Collections;

namespace DataNetCommon
{
	/// <summary>
	/// One line of a ledger: an account and sub-account, each a number and a name, and its
	/// amount.
	/// </summary>
	public class MyLedgerItem
	{
		public string number;
		public string name;
		public string sub_number;
		public string sub_name;
		public decimal amount;
	}

	/// <summary>
	/// Amounts added up by account and sub-account.
	/// </summary>
	public class MyLedger
	{
		public ArrayList list = new ArrayList();

		/// <summary>
		/// Adds the amount to the line whose account and sub-account match (DataNetAccount.IsMatch),
		/// taking the names given; with no such line, a new line is added.
		/// </summary>
		public void Accumulate(string number, string name, string sub_number, string sub_name, decimal amount)
		{
			foreach (MyLedgerItem item in list)
			{
				if (DataNetAccount.IsMatch(item.number, item.name, number, name)
					&& DataNetAccount.IsMatch(item.sub_number, item.sub_name, sub_number, sub_name))
				{
					item.name = name;
					item.sub_name = sub_name;
					item.amount += amount;
					return;
				}
			}
			MyLedgerItem line = new MyLedgerItem();
			line.number = number;
			line.name = name;
			line.sub_number = sub_number;
			line.sub_name = sub_name;
			line.amount = amount;
			list.Add(line);
		}
	}
}
