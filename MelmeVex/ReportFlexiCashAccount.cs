/*
 * Groups flexi cash transactions into separate debit and credit lists and gives counts and amount
 * totals for each list and for both together. Every total is worked out again on each read.
 */
using System;
using System.Collections;
using System.Windows.Forms;

using Library;

namespace MelmeVex
{
	public class ReportFlexiCashAccount
	{
		/// <summary>
		/// Both lists must hold only ReportFlexiCashTrans objects, because the amount properties
		/// cast each entry and would throw on any other type.
		/// </summary>
		public ArrayList debit;
		public ArrayList credit;

		public ReportFlexiCashAccount()
		{
			debit = new ArrayList();
			credit = new ArrayList();
		}
		public int DebitCount
		{
			get 
			{ 
				return (debit.Count);
			}
		}
		public decimal DebitAmount
		{
			get
			{
				decimal a = 0;
				for (int i = 0; i < debit.Count; i++)
				{
					ReportFlexiCashTrans item = (ReportFlexiCashTrans)debit[i];
					a += item.amount;
				}
				return (a);
			}
		}
		public int CreditCount
		{
			get 
			{ 
				return (credit.Count);
			}
		}
		public decimal CreditAmount
		{
			get
			{
				decimal a = 0;
				for (int i = 0; i < credit.Count; i++)
				{
					ReportFlexiCashTrans item = (ReportFlexiCashTrans)credit[i];
					a += item.amount;
				}
				return (a);
			}
		}
		public int TotalCount
		{
			get 
			{ 
				int c = 0;
				c += this.DebitCount;
				c += this.CreditCount;
				return (c);
			}
		}
		/// <summary>
		/// Adds the two amounts as stored, with no sign change. Debits of 30 and credits of 20 give
		/// 50.
		/// </summary>
		public decimal TotalAmount
		{
			get
			{
				decimal a = 0;
				a += this.DebitAmount;
				a += this.CreditAmount;
				return (a);
			}
		}
	}
}
