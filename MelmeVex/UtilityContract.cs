/*
 * Helpers over a contract node tree: status classification, lookups among Account child nodes and
 * their transactions, and two update passes that save through a UtilityStore. Refresh first
 * refreshes each account, then runs the RefreshContract checks for the contract's class. It saves
 * the contract table once if any check reports a change. Reflect copies loan figures from a
 * StatementList onto each loan account and onto the contract's DatePaidTo and LoanPayment stats.
 * It saves each table only when something differs. Account nodes are recognised by table name,
 * compared case-insensitively.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Xml;
using Library;
using DataNetModule;
using DataNetCommon;

namespace MelmeVex
{
	public class UtilityContract
	{
		/// <summary>
		/// Copies the contract fields into a fresh Packet and delegates to the packet overload.
		/// </summary>
		public static ContractStatus GetStatus(string r_path, ModuleData d)
		{
			Packet p = new Packet();
			TableContract.Pull(p, d);
			return GetStatus(r_path,p);
		}
		public static ContractStatus GetStatus(string r_path, TableBasic t)
		{
			Packet p = new Packet();
			TableContract.Pull(p, t);
			return GetStatus(r_path,p);
		}
		public static ContractStatus GetStatus(string r_path, Packet p)
		{
			// Every branch below assigns a status, so Unknown is never returned.
			ContractStatus s = ContractStatus.Unknown;
			// Checks run in priority order: a pending issue wins over an issue lock, which wins
			// over the issued, closed and lapse tests.
			if (p.GetBoolean("PendingIssue"))
			{	// Issue pending, do not change status
				s = ContractStatus.IssueBusy;  
			}
			else
			{
				// Checking for frozen Issue 
				ApprovalList lissue = new ApprovalList(p.GetString("LogIssue"));
				if (lissue.Lock)
				{	// Frozen Issue, do not change status
					s = ContractStatus.IssueLock;
				}
				else if (p.GetBoolean("IsIssued"))
				{	// Contract has been issued
					if (p.GetBoolean("IsClosed"))
					{	// Contract has been closed
						if (p.GetInt64("ClosedCode") == (long) MyClosed.Lapse)
						{	// Lapsed
							if (p.GetBoolean("PendingReinstate"))
							{	// Reinstate pending, do not change status
								s = ContractStatus.ReinstateBusy;
							}
							else
							{
								// Checking for frozen Reinstate 
								ApprovalList lreinstate = new ApprovalList(p.GetString("LogReinstate"));
								if (lreinstate.Lock)
								{	// Frozen Reinstate, do not change status
									s = ContractStatus.ReinstateLock;
								}
								else
								{
									// Checking for Reinstatement window
									// Plugin decides whether reinstatement is allowed
									Packet np = new Packet();		// Copy for plugin
									np.MarkupIn("<Packet>"+p.MarkupOut(false)+"</Packet>","Packet");
									// The plugin is chosen from the contract's Type field. It
									// answers by setting CanReinstate in the copy, which is read
									// back next.
									ContractPlugIn.Invoke(r_path,np.GetString("Type"),np,"CanReinstate");
									if (np.GetBoolean("CanReinstate"))
									{	// Reinstate allowed
										s = ContractStatus.Lapsed;
									}
									else
									{	// Reinstate not allowed
										s = ContractStatus.ReinstatePeriod;
									}
								}
							}
						}
						else
						{	// Closed for non-lapse reasons
							s = ContractStatus.Closed;
						}
					}
					else
					{	// Contract open
						s = ContractStatus.Open;
					}
				}
				else
				{	// Contract not open
					s = ContractStatus.NotOpen;
				}
			}
			return s;
		}
		/// <summary>
		/// Scans children from last to first, so the highest-indexed Account whose Type matches is
		/// returned. Returns null when none matches.
		/// </summary>
		public static BasicNodeData GetLastAccount(BasicNodeData n_contract, AccountType type)
		{
			BasicNodeData f = null;
			int ic = n_contract.my_child.Count;
			for (int i = ic; i > 0; i--)
			{
				int id = i - 1;
				BasicNodeData n = (BasicNodeData) n_contract.my_child[id];
				if (String.Compare(n.my_table.MyName, "Account", true) == 0 &&
					n.my_table["Type"].GetInt64() == (int) type)
				{
					f = n;
					break;
				}
			}
			return f;
		}
		/// <summary>
		/// Same backward scan, but it matches the account Name case-insensitively instead of the
		/// type.
		/// </summary>
		public static BasicNodeData GetLastAccount(BasicNodeData n_contract, string name)
		{
			BasicNodeData f = null;
			int ic = n_contract.my_child.Count;
			for (int i = ic; i > 0; i--)
			{
				int id = i - 1;
				BasicNodeData n = (BasicNodeData) n_contract.my_child[id];
				if (String.Compare(n.my_table.MyName, "Account", true) == 0)
				{
					if (String.Compare(n.my_table["Name"].GetString(),name,true) == 0)
					{
						f = n;
						break;
					}
				}
			}
			return f;
		}
		public static BasicNodeData GetLastAutoCredit(BasicNodeData n_contract)
		{	// Finds autocredit affecting surrender value (latest transid), or null
			BasicNodeData f = null;
			// Starting at 0 means only positive TransIdentity values can be chosen. Because the
			// test is strictly greater, the first of equal identities is kept.
			long latest_sort = 0;
			for (int i = 0; i < n_contract.my_child.Count; i++)
			{	// Find accounts
				BasicNodeData n = (BasicNodeData) (n_contract.my_child[i]);
				if (String.Compare(n.my_table.MyName, "Account", true) == 0)
				{
					// Every child of an account is read as a transaction carrying Class, IsAuto
					// and AutoAction fields.
					for (int j = 0; j < n.my_child.Count; j++)
					{	// Check transactions
						BasicNodeData m = (BasicNodeData) n.my_child[j];
						if (m.my_table["Class"].GetInt64() == (long) MyClass.Credit)
						{	// Transaction class is credit
							if (m.my_table["IsAuto"].GetBoolean())
							{	// Transaction is an autocredit
								if (m.my_table["AutoAction"].GetInt64() == (long) ActionCredit.Payment)
								{	// Transaction affect surrender value
									long this_sort = m.my_table["TransIdentity"].GetInt64();
									if (this_sort > latest_sort)
									{
										latest_sort = this_sort;
										f = m;
									}
								}
							}
						}
					}
				}
			}
			return f;
		}
		public static void Refresh(BasicNodeData n_contract, UtilityStore store)
		{
			int ic;
			BasicNodeData n;
			ic = n_contract.my_child.Count;
			// Accounts are refreshed before the contract-level checks below, which read account
			// and transaction nodes.
			for (int i = 0; i < ic; i++)
			{	// Accounts
				n = (BasicNodeData) n_contract.my_child[i];
				if (String.Compare(n.my_table.MyName, "Account", true) == 0)
				{
					UtilityAccount.Refresh(n, store);
				}
			}
			// Only Debit and Credit classes get contract-level checks; for other classes nothing
			// is saved for the contract.
			switch (n_contract.my_table["Class"].GetInt64())
			{
				case (long) MyClass.Debit:
					bool debit_up = false;
					// Uses |= rather than || so every check runs even after an earlier one reports
					// a change.
					debit_up |= RefreshContract.Stats(n_contract);	
					debit_up |= RefreshContract.Floor(n_contract);	
					if (debit_up) store.Update(n_contract.my_table,null);
					break;
				case (long) MyClass.Credit:
					bool credit_up = false;
					credit_up |= RefreshContract.Stats(n_contract);
					credit_up |= RefreshContract.Total(n_contract);
					credit_up |= RefreshContract.AutoDate(n_contract);
					if (credit_up) store.Update(n_contract.my_table,null);
					break;
			}
		}
		public static void Reflect(BasicNodeData n_contract, UtilityStore store, StatementList my_list)
		{	// Reflects loan payment status of statement from contract components
			bool stat_up, table_up;
			DateTime stat_paidto, table_paidto, value_paidto;
			stat_up = false;
			table_up = false;
			// DateTime(0), zero ticks, stands for no date and is written back as null.
			stat_paidto = new DateTime(0);
			if (!n_contract.my_table["DatePaidTo"].IsNull)
			{
				stat_paidto = n_contract.my_table["DatePaidTo"].GetDateTime();
			}
			value_paidto = new DateTime(0);
			// A close event sets the paid-to date only when it is a lapse. The projected event is
			// consulted only when there is no close event at all, so a non-lapse close leaves zero
			// ticks.
			CloseEvent c = my_list.GetClose();
			if (c != null)
			{
				if (c.mode == CloseMode.Lapse)
				{
					value_paidto = c.date;
				}
			}
			else
			{
				CloseEvent pe = my_list.GetProject();
				if (pe != null)
				{
					if (pe.mode == CloseMode.Lapse)
					{
						value_paidto = pe.date;
					}
				}
			}
			if (value_paidto != stat_paidto)
			{
				if (value_paidto.Ticks == 0)
				{
					n_contract.my_table["DatePaidTo"].MyData = null;
				}
				else
				{
					n_contract.my_table["DatePaidTo"].MyData = value_paidto;
				}
				stat_up = true;
			}
			// Collects a paid-to date and a due payment for each loan that has both, for
			// StatLoanPayment.Mark.
			ArrayList e = new ArrayList(); 
			int im = my_list.Count;
			for (int m = 0; m < im; m++) 
			{	// Check all loans
				StatementItem ms = my_list[m];
				if (ms.type == AccountType.Loan)
				{
					// Loans whose account node is not found under this contract are skipped and
					// contribute nothing.
					BasicNodeData n_account = n_contract.FindNode(ms.guid);
					if (n_account != null)
					{
						// Reset for each loan, so each account is saved only for its own changes.
						table_up = false;
						// Checking DatePaidTo
						DateTime table_paid = new DateTime(0);
						if (!n_account.my_table["DatePaidTo"].IsNull)
						{
							table_paid = n_account.my_table["DatePaidTo"].GetDateTime();
						}
						DateTime table_bill = new DateTime(0);
						if (!n_account.my_table["DueDate"].IsNull)
						{
							table_bill = n_account.my_table["DueDate"].GetDateTime();
						}
						decimal table_dl_bal = n_account.my_table["DueBalance"].GetDecimal();
						decimal table_dl_pay = n_account.my_table["DuePayment"].GetDecimal();
						string table_fixed = n_account.my_table["DataFixed"].GetString();
						DateTime value_paid = new DateTime(0);
						DateTime value_bill = new DateTime(0);
						decimal value_dl_bal = 0;
						decimal value_dl_pay = 0;
						string value_fixed = String.Empty;
						int id = ms.GetDays();
						// With no statement days the values stay zero or empty. The account's
						// dates then become null, its amounts zero and DataFixed empty.
						if (id > 0)
						{	// Have statement lines
							// Reads the last day of the statement.
							Packet last_day = ms.data.GetPacket("Day",id-1);
							// Dates are cut to midnight and amounts rounded to cents, so
							// comparisons with stored values ignore finer differences. Math.Round
							// uses banker's rounding, so 100.445 becomes 100.44.
							value_paid = last_day.GetDateTime("DatePaidTo").Date;
							value_bill = last_day.GetDateTime("Date").Date;
							value_dl_bal = Math.Round(last_day.GetDecimal("LAV_"),2);
							value_dl_pay = Math.Round(last_day.GetDecimal("DTotal"),2);
							string fixed_guid = last_day.GetString("GFixed");
							// The fixed data comes from the node named by GFixed inside this
							// account; if that node is missing, the value stays empty.
							if (fixed_guid.Length > 0)
							{
								BasicNodeData n_fixed = n_account.FindNode(fixed_guid);
								if (n_fixed != null)
								{
									value_fixed = n_fixed.my_table["DataFixed"].GetString();
								}
							}
						}
						if (value_paid != table_paid)
						{
							if (value_paid.Ticks == 0)
							{
								n_account.my_table["DatePaidTo"].MyData = null;
							}
							else
							{
								n_account.my_table["DatePaidTo"].MyData = value_paid;
							}
							table_up = true;
						}
						if (value_bill != table_bill)
						{
							if (value_bill.Ticks == 0)
							{
								n_account.my_table["DueDate"].MyData = null;
							}
							else
							{
								n_account.my_table["DueDate"].MyData = value_bill;
							}
							table_up = true;
						}
						if (value_dl_bal != table_dl_bal)
						{
							n_account.my_table["DueBalance"].MyData = value_dl_bal;
							table_up = true;
						}
						if (value_dl_pay != table_dl_pay)
						{
							n_account.my_table["DuePayment"].MyData = value_dl_pay;
							table_up = true;
						}
						if (value_fixed != table_fixed)
						{
							n_account.my_table["DataFixed"].MyData = value_fixed;
							table_up = true;
						}
						if (table_up)
						{
							store.Update(n_account.my_table,null);
						}
						// Only loans with a paid-to date and a positive due payment enter the
						// LoanPayment stats.
						if (value_paid.Ticks > 0 && value_dl_pay > 0)
						{
							e.Add(new StatLoanPayment(value_paid,value_dl_pay));
						}
					}
				}
			}
			string p_old = n_contract.my_table["Stats"].GetString();
			string p_new = p_old;
			StatLoanPayment l = StatLoanPayment.Mark(e);
			// When Mark returns null, the LoanPayment section is revised with an empty document.
			if (l!=null)
			{
				XmlDocument d = new XmlDocument();
				XmlElement n = d.CreateElement("LoanPayment");
				d.AppendChild(n);
				l.MarkupOut(n);
				p_new = DataNetStats.Revise(p_new,"LoanPayment",d);
			}
			else
			{
				XmlDocument d = new XmlDocument();
				p_new = DataNetStats.Revise(p_new,"LoanPayment",d);
			}
			// Case-insensitive, as in RefreshContract.Stats, so a difference only in letter case
			// is not written.
			if (String.Compare(p_new,p_old,true)!=0)
			{
				n_contract.my_table["Stats"].MyData = p_new;
				stat_up = true;
			}
			// One save covers both the DatePaidTo and the Stats changes.
			if (stat_up)
			{
				store.Update(n_contract.my_table,null);
			}
		}
	}
}
