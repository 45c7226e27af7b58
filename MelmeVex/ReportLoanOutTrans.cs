/*
 * Holds one loan-out transaction row for a report, filled from contract and transaction table rows
 * after Reset sets empty defaults. The client name comes from markup stored in the contract, and
 * Compare orders rows by product index ignoring case, then by transaction identity.
 */
using System;
using System.Drawing.Printing;
using System.Windows.Forms;
using Library;
using DataNetCommon;
using MelmeVex;

namespace MelmeVex
{
	public class ReportLoanOutTrans
	{
		public string client_name;
		public string policy_number;
		public string product_index;
		public string product_name;
		public DateTime date_approved;
		public long trans_identity;
		public string trans_number;
		public decimal amount;

		public ReportLoanOutTrans()
		{
			Reset();
		}

		public ReportLoanOutTrans(
			TableBasic t_user,
			TableBasic t_contract,
			TableBasic t_trans)
		{
			Reset();
			// The contract's DataPerson column holds markup that is parsed into a Packet, and the
			// reversed client name is read from it.
			Packet k = new Packet();
			k.MarkupIn(t_contract["DataPerson"].GetString(), "Packet");
			client_name = k.GetString("ClientNameReverse");
			policy_number = t_contract["PolicyNumber"].GetString();
			product_index = t_contract["ProductIndex"].GetString();
			product_name = t_contract["ProductName"].GetString();
			date_approved = t_trans["DateCreated"].GetDateTime();
			trans_identity = t_trans["TransIdentity"].GetInt64();
			trans_number = t_trans["TransNumber"].GetString();
			amount = t_trans["Amount"].GetDecimal();
			// The sign is flipped, so a stored -250.00 shows as 250.00.
			amount = amount * -1 ;
		}

		public int Compare(ReportLoanOutTrans that)
		{
			int c = string.Compare(product_index, that.product_index, true);
			if (c == 0)
			{
				// Math.Sign turns the long difference into -1, 0 or 1 so it fits the int result.
				c = Math.Sign(this.trans_identity - that.trans_identity);
			}
			return c;
		}

		void Reset()
		{
			client_name = string.Empty;
			policy_number = string.Empty;
			product_index = string.Empty;
			product_name = string.Empty;
			// Zero ticks is the smallest DateTime value.
			date_approved = new DateTime(0);
			trans_identity = 0;
			trans_number = string.Empty;
			amount = 0.00M;
		}
	}
}
