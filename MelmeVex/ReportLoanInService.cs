/*
 * Builds one report row for a loan service request: contract fields give the client, policy and
 * product, service fields give the form title and submission date, and the form's XML supplies the
 * loan figures. Rows order by submission date through Compare.
 */
using System;
using System.Xml;
using Library;

namespace MelmeVex
{
	public class ReportLoanInService
	{
		public string client_name;
		public string policy_number;
		public string product_index;
		public string product_name;
		public string form_title;
		public DateTime date_submitted;
		public decimal balance;
		public int count;
		public int mode;
		public decimal payment;

		public ReportLoanInService()
		{
			Reset();
		}

		public ReportLoanInService(TableBasic t_user, TableBasic t_contract, TableBasic t_service)
		{
			// Reset runs first so anything not read stays empty or zero, never null.
			Reset();
			Packet markup = new Packet();
			markup.MarkupIn(t_contract["DataPerson"].GetString(), "Packet");
			client_name = markup.GetString("ClientNameReverse");
			policy_number = t_contract["PolicyNumber"].GetString();
			product_index = t_contract["ProductIndex"].GetString();
			product_name = t_contract["ProductName"].GetString();
			form_title = t_service["FormTitle"].GetString();
			date_submitted = t_service["DateCreated"].GetDateTime();

			string form_name = t_service["FormName"].GetString();
			string form_data = t_service["FormData"].GetString();
			// Any XML or field-read failure is swallowed, leaving the loan fields at zero.
			try
			{
				XmlDocument document = new XmlDocument();
				document.LoadXml(form_data);
				// Only SERVICE_CASH_LOAN, in any letter case, fills the loan fields.
				switch (form_name.ToUpper())
				{
					case "SERVICE_CASH_LOAN":
						balance = IFormsDoc.GetDecimal(document, "LoanAmount|Value");
						count = IFormsDoc.GetInt32(document, "LoanMonths|Value");
						mode = 3;
						payment = IFormsDoc.GetDecimal(document, "LoanPayment|Value");
						break;
				}
			}
			catch {}
		}

		public int Compare(ReportLoanInService that)
		{
			// Negative when this row was submitted earlier, zero when the dates are equal,
			// positive when later.
			return DateTime.Compare(this.date_submitted, that.date_submitted);
		}

		private void Reset()
		{
			client_name = string.Empty;
			policy_number = string.Empty;
			product_index = string.Empty;
			product_name = string.Empty;
			form_title = string.Empty;
			// Zero ticks is DateTime.MinValue, so undated rows sort first.
			date_submitted = new DateTime(0);
			balance = 0;
			count = 0;
			mode = 0;
			payment = 0;
		}
	}
}
