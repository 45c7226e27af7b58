using System;
using System.Collections;
using System.Data;
using System.Reflection;
using Library;
using DataNetCommon;
using DataNetModule;

namespace MelmeVex
{
	/// <summary>
	/// Recomputes the IsPaid and DatePaid flags on charges from an account's transaction rows.
	/// </summary>
	public class RefreshTrans
	{
		/// <summary>
		/// Working state kept for each row during IsPaid, stored at the same index as its row.
		/// </summary>
		protected class PaidItem
		{
			public decimal amount;	// positive = debit, negative = credit;
			public int is_paid;		// -1 = indeterminate, 0 = False, 1 = True

			// must be assigned whether is_paid is true or false
			public DateTime d_paid;

			public PaidItem()
			{
				this.amount = 0;
				this.is_paid = 0;
				this.d_paid = new DateTime(0);
			}
			public PaidItem(decimal amount, int is_paid, DateTime d_paid)
			{
				this.amount = amount;
				this.is_paid = is_paid;
				this.d_paid = d_paid;
			}
		}

		/// <summary>Scroll chronologically through a running balance of transactions
		/// and flag transactions as paid when a match is found. A matching A/P (credit) with
		/// an A/R (debit), they are accounted as paid; and conversely an A/R with an A/P, thus
		/// the running balance starts at zero and transactions are checked for paid status
		/// forward and backward, but do not extend before a "time-zero" paid status.</summary>
		public static bool IsPaid(ArrayList s_trans)
		{
			bool b_dirty = false;

			ArrayList a_support = new ArrayList();

			decimal c_balance = 0;
			int n = s_trans.Count;
			// j is the last index already settled. Paying walks from j+1 up to i, so a row is
			// never settled twice, and a later payoff never reaches back past an earlier point
			// where the balance hit zero.
			int j = -1;
			int i = 0;
			while (i < n)
			{
				ModuleData dt_trans = (ModuleData)s_trans[i];
				bool is_auto = (bool)dt_trans.GetFieldAs("IsAuto",typeof(bool));
				long auto_action = (long)dt_trans.GetField("AutoAction");
				long aclass = (long)dt_trans.GetField("Class");
				decimal net = (decimal)dt_trans.GetField("Net");
				PaidItem ppaid = new PaidItem();
				a_support.Add(ppaid);

				switch (aclass)
				{
					case (long)MyClass.Debit:
						c_balance += net;

						if (is_auto)
						{
							DateTime d_period_from = ((DateTime)dt_trans.GetField("PeriodDateFrom"))
								.Date;
							switch (auto_action)
							{
								case (long)AutoBillCode.BillNone:
								case (long)AutoBillCode.BillDaily:
								case (long)AutoBillCode.BillWeekly:
								case (long)AutoBillCode.BillMonthly:
								{
									DateTime d_paid = d_period_from;
									ppaid.amount = net;
									// Billing charges start as undecided (-1), dated at the start
									// of their period. They become paid when the running balance
									// reaches zero or below.
									ppaid.is_paid = -1;
									ppaid.d_paid = d_paid;
									if (c_balance <= 0)
									{
										while (j < i)
										{
											j++;
											PaidItem ptest = (PaidItem)a_support[j];
											if (ptest.is_paid == -1) ptest.is_paid = 1;
										}
									}
								}
								break; 
								case (long)AutoBillCode.Summation:
								case (long)AutoBillCode.Quotation:
								{
									// A Summation or Quotation row with a negative net credits its
									// amount back. It walks backward, marking undecided charges
									// unpaid while the credit covers each one fully, and stops at
									// the first charge larger than what remains.
									decimal d_sub = -net;
									int scan = i;
									while (scan > 0)
									{
										scan--;
										PaidItem ptest = (PaidItem)a_support[scan];
										if (ptest.is_paid == -1)
										{
											if (d_sub < ptest.amount) break;
											d_sub -= ptest.amount;
											ptest.is_paid = 0;
										}
									}
								}
								break;
							}
						}
					break; 
					case (long)MyClass.Credit:
					{
						DateTime dc = (DateTime)dt_trans.GetField("DateCreated");
						long cleared_state = (long)dt_trans.GetField("ClearedState");
						bool b = false;
						// Only Ignore and Approved payments reduce the balance, so Pending and
						// Declined payments never pay a charge. An Approved payment uses its
						// clearing date as the paid date.
						if (cleared_state == (long)ClearedState.Ignore)
						{
							b = true;
						}
						if (cleared_state == (long)ClearedState.Approved)
						{
							b = true;
							dc = (DateTime)dt_trans.GetField("DateCleared");
						}
						if (b)
						{
							c_balance -= net;
							if (is_auto)
							{
								// Only automatic payments with BillNone settle charges. They set
								// the paid date, unlike the charge-side settle, which keeps the
								// period start.
								if (auto_action == (long)AutoBillCode.BillNone)
								{
									if (c_balance <= 0)
									{
										while (j < i)
										{
											j++;
											PaidItem ptest = (PaidItem)a_support[j];
											if (ptest.is_paid == -1)
											{
												ptest.is_paid = 1;
												ptest.d_paid = dc;
											}
										}
									}
								}
							}
						}
					}
					break; 
				}
				i++;
			}

			i = 0;
			while (i < n)
			{
				ModuleData dtctrl = (ModuleData)s_trans[i];
				long aclass = (long)dtctrl.GetField("Class");
				switch (aclass)
				{
					case (long)MyClass.Debit:
					{
						PaidItem ppaid = (PaidItem)a_support[i];

						bool before = (bool)dtctrl.GetFieldAs("IsPaid",typeof(bool));
						// Indeterminate (-1) and unpaid (0) both count as not paid.
						bool after = (ppaid.is_paid == 1);
						if (before != after)
						{
							dtctrl.SetField("IsPaid",after);
							if (after)
							{
								DateTime d = ppaid.d_paid;
								dtctrl.SetField("DatePaid",d);
							}else{
								// Clearing IsPaid also sets DatePaid to null.
								dtctrl.SetField("DatePaid",null);
							}
							b_dirty = true;
						}else{
							if (before)
							{
								// When a charge stays paid, the date is still refreshed if the
								// payment that settled it has changed.
								DateTime before_d = (DateTime)dtctrl.GetField("DatePaid");
								DateTime after_d = ppaid.d_paid;
								if (before_d != after_d)
								{
									dtctrl.SetField("DatePaid",after_d);
									b_dirty = true;
								}
							}
						}
					}
					break;
				}
				i++;
			}

			return b_dirty;
		}
	}
}
