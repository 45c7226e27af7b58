/*
 * Builds in-memory report trees from database rows for four reports, grouping each row under its
 * currency (where the report has that level), then under its agent user, then as one entry per
 * contract or service. Callers feed rows one at a time through the top node's Append. Each level
 * finds the matching child by a case-insensitive key (currency code or user guid), or creates one
 * and inserts it at its sorted place, then passes the remaining rows down. Because every Append
 * inserts in order, no later sort is needed, and totals are recomputed on each read by walking the
 * children. The Result classes also track, in report, whether any row belonged to a user other
 * than the one in my_info.
 */
using System;
using System.Collections;

using Library;
using DataNetCommon;


namespace MelmeVex
{
	/// <summary>
	/// Groups reopen report rows of one currency code under ReportReopenUser entries, which are
	/// kept sorted by agent name.
	/// </summary>
	public class ReportReopenCurrency
	{
		public string c_code;
		public string c_name;
		/// <summary>
		/// Number format looked up for c_code, or the current one when the node is built without a
		/// code.
		/// </summary>
		public System.Globalization.NumberFormatInfo form_info;
		/// <summary>
		/// Holds ReportReopenUser entries in ReportReopenUser.Compare order; an item of any other
		/// type would make the casts in the totals throw.
		/// </summary>
		public ArrayList list;

		/// <summary>
		/// Creates an empty node with no code; its format falls back to
		/// TextForm.CurrencyInfoCurrent.
		/// </summary>
		public ReportReopenCurrency()
		{
			c_code = string.Empty;
			c_name = string.Empty;
			form_info = TextForm.CurrencyInfoCurrent;
			list = new ArrayList();
		}

		/// <summary>
		/// Looks up the display name and number format for the given code once, so later formatting
		/// reads the stored fields.
		/// </summary>
		public ReportReopenCurrency(string currency)
		{
			c_code = currency;
			c_name = TextForm.GetCurrencyName(currency);
			form_info = TextForm.GetCurrencyInfo(currency);
			list = new ArrayList();
		}
		/// <summary>
		/// Counts contracts under all agents of this currency. Each read walks the list again, so
		/// the value reflects the rows appended so far; an empty list gives 0.
		/// </summary>
		public int TotalCount
		{
			get
			{
				int c = 0;
				int n = list.Count;
				for (int i = 0; i < n; ++i)
				{
					ReportReopenUser o = (ReportReopenUser) list[i];
					c += o.TotalCount;
				}
				return c;
			}
		}

		/// <summary>
		/// Sums the benefit amounts of every contract under every agent as decimal; the result is 0
		/// when the list is empty.
		/// </summary>
		public decimal TotalBenefit
		{
			get
			{
				decimal t = new decimal(0);
				int n = list.Count;
				for (int i = 0; i < n; ++i)
				{
					ReportReopenUser o = (ReportReopenUser) list[i];
					t += o.TotalBenefit;
				}
				return t;
			}
		}

		/// <summary>
		/// Orders currencies by code, ignoring case, so "usd" and "USD" compare equal.
		/// </summary>
		public int Compare(ReportReopenCurrency that)
		{
			return string.Compare(this.c_code,that.c_code,true);
		}

		/// <summary>
		/// Adds one contract row under the agent in t_user. It finds the agent by guid, ignoring
		/// case, or creates one, and lets that agent build and place the contract entry.
		/// </summary>
		public void Append(TableBasic t_user, TableBasic t_person, TableBasic t_app, TableBasic t_contract, string r_path)
		{
			string my_guid = t_user.MyGuid;

			bool found = false;

			// Uses a linear search because the list is sorted by agent name, not by guid, so a
			// guid cannot be found by bisection.
			int n_left = list.Count;
			for (int i = 0; i < n_left; ++i)
			{
				ReportReopenUser report_user = (ReportReopenUser) list[i];
				if (string.Compare(my_guid,report_user.guid,true) == 0)
				{
					report_user.Append(t_person,t_app,t_contract,r_path);
					found = true;
					break;
				}
			}

			if (!found)
			{
				// A new agent gets its first contract before it is inserted, so no agent entry
				// added here is ever empty.
				ReportReopenUser report_user = new ReportReopenUser(t_user);
				report_user.Append(t_person,t_app,t_contract,r_path);

				// Inserts before the first entry that sorts after the new one, so equal names keep
				// arrival order. Example: with entries Adams and Clark and a new Baker, Adams
				// gives a positive result and Clark a negative one, so j stops at 1 and Baker
				// lands between them. If no entry is greater, j ends at n_left and the new entry
				// goes last.
				int j = 0;
				for (; j < n_left; ++j)
				{
					int d = report_user.Compare((ReportReopenUser) list[j]);
					if (d < 0)
					{
						break;
					}
				}
				list.Insert(j,report_user);
			}
		}
	}


	/// <summary>
	/// One agent within a currency of the reopen report: agent and office details copied from the
	/// user row, plus that agent's contracts.
	/// </summary>
	public class ReportReopenUser
	{
		public string guid; // of the user (agent)
		public string agent_number;
		public string agent_name;
		public string agency_name;
		public string agency_line_1;
		public string agency_line_2;
		public string agency_city;
		public string agency_state;
		public string agency_country;
		public string agency_zip;
		public string agency_phone;
		public string agency_email;

		/// <summary>
		/// Holds ReportReopenContract entries ordered by product index, then due date, then policy
		/// identity.
		/// </summary>
		public ArrayList list;

		public ReportReopenUser()
		{
			guid = string.Empty;
			agent_number = string.Empty;
			agent_name = string.Empty;
			agency_name = string.Empty;
			agency_line_1 = string.Empty;
			agency_line_2 = string.Empty;
			agency_city = string.Empty;
			agency_state = string.Empty;
			agency_country = string.Empty;
			agency_zip = string.Empty;
			agency_phone = string.Empty;
			agency_email = string.Empty;
			
			list = new ArrayList();
		}

		/// <summary>
		/// Copies the user row's fields. The agent name is built by PersonName.NameFullReverse from
		/// the first, middle and last names, and it is the key used by Compare.
		/// </summary>
		public ReportReopenUser(TableBasic t_user)
		{
			guid = t_user.MyGuid;
			agent_number = t_user["CompanyNumber"].GetString();

			string user_first = t_user["NameFirst"].GetString();
			string user_middle = t_user["NameMiddle"].GetString();
			string user_last = t_user["NameLast"].GetString();

			agent_name = PersonName.NameFullReverse(user_first,user_middle,user_last);
			agency_name = t_user["OfficeName"].GetString();
			agency_line_1 = t_user["OfficeAddress"].GetString();
			agency_line_2 = t_user["OfficeAddress2"].GetString();
			agency_city = t_user["OfficeCity"].GetString();
			agency_state = t_user["OfficeStateCode"].GetString();
			agency_country = t_user["OfficeCountry"].GetString();
			agency_zip = t_user["OfficeZip"].GetString();
			agency_phone = t_user["OfficePhone"].GetString();
			agency_email = t_user["OfficeEMail"].GetString();

			list = new ArrayList();
		}

		/// <summary>
		/// Each appended row adds exactly one list item, so the list length is the contract count.
		/// </summary>
		public int TotalCount
		{
			get
			{
				return list.Count;
			}
		}

		/// <summary>
		/// Sums benefit_amount across the contracts as decimal; the result is 0 when there are
		/// none.
		/// </summary>
		public decimal TotalBenefit
		{
			get
			{
				decimal t = new decimal(0);
				int n = list.Count;
				for (int i = 0; i < n; ++i)
				{
					ReportReopenContract o = (ReportReopenContract) list[i];
					t += o.benefit_amount;
				}
				return t;
			}
		}

		/// <summary>
		/// Builds one line of text, adding each part and its label only when it is non-empty and
		/// putting " - " only between parts that are present. Example: agent_name "Ann Smith",
		/// number "42", no office, phone "12345" and no email give "Agent: Ann Smith - 42 - Phone:
		/// 12345".
		/// </summary>
		public string Text(int format)
		{
			// append agent info

			string agent = agent_name;
			if (agent_number.Length > 0)
			{
				if (agent.Length > 0) agent += " - ";
				agent += agent_number;
			}

			// append office info

			string tmpOffice = agency_name;
			// The street lines, and then the locale line, are each appended after ", " only when
			// the assembler returns text; an office with no name starts directly with the address.
			string combo = AddressMultiline.Assemble(agency_line_1, agency_line_2);
			if (combo.Length > 0)
			{
				if (tmpOffice.Length > 0) tmpOffice += ", ";
				tmpOffice += combo;
			}
			combo = AddressLocale.Assemble(agency_city, agency_state, agency_country, agency_zip);
			if (combo.Length > 0)
			{
				if (tmpOffice.Length > 0) tmpOffice += ", ";
				tmpOffice += combo;
			}

			// append contact info

			string phone = agency_phone;
			string email = agency_email;

			// assemble the final text

			string r_text = string.Empty;

			if (agent.Length > 0)
			{
				if (r_text.Length > 0) r_text += " - ";
				r_text += "Agent: " + agent;
			}

			if (tmpOffice.Length > 0)
			{
				if (r_text.Length > 0) r_text += " - ";
				r_text += "Address: " + tmpOffice;
			}

			if (phone.Length > 0)
			{
				if (r_text.Length > 0) r_text += " - ";
				r_text += "Phone: " + phone;
			}

			if (email.Length > 0)
			{
				if (r_text.Length > 0) r_text += " - ";
				r_text += "E-Mail: " + email;
			}

			return r_text;
		}

		/// <summary>
		/// Compares agent names ignoring case. Two different agents with the same name compare
		/// equal, so the later one is placed after the earlier one.
		/// </summary>
		public int Compare(ReportReopenUser that)
		{
			return string.Compare(this.agent_name,that.agent_name,true);
		}

		/// <summary>
		/// Builds the contract entry from the rows, which runs the plug-in calls, and inserts it
		/// before the first existing entry that sorts after it. Ties therefore stay in arrival
		/// order, and the list is never re-sorted later.
		/// </summary>
		public void Append(TableBasic t_person, TableBasic t_app, TableBasic t_contract, string r_path)
		{
			ReportReopenContract contract = new ReportReopenContract(t_person,t_app,t_contract,r_path);

			int n_left = list.Count;

			int j = 0;
			for (; j < n_left; ++j)
			{
				int d = contract.Compare((ReportReopenContract) list[j]);
				if (d < 0)
				{
					break;
				}
			}
			list.Insert(j,contract);
		}
	}


	/// <summary>
	/// One contract in the reopen report, with client, policy and date fields; the client, benefit,
	/// premium and reinstatement values come from the contract type's plug-in rather than straight
	/// from the rows.
	/// </summary>
	public class ReportReopenContract
	{
		public string client_name;
		public int client_sex;
		public DateTime client_dob;
		public string the_type;
		public long policy_identity;
		public string policy_number;
		public DateTime date_due;
		public DateTime date_closed;
		public DateTime date_dead;
		/// <summary>
		/// Days from today to date_dead; the value is negative once that date has passed.
		/// </summary>
		public int days_left;
		public string product_index;
		public string product_name;
		public decimal benefit_amount;
		public int premium_mode;
		public decimal premium_amount;

		/// <summary>
		/// Creates a blank entry, with dates at DateTime tick 0 and amounts at zero.
		/// </summary>
		public ReportReopenContract()
		{
			this.client_name = string.Empty;
			this.client_sex = 0;
			this.client_dob = new DateTime(0L);
			this.the_type = string.Empty;
			this.policy_identity = 0L;
			this.policy_number = string.Empty;
			this.date_due = new DateTime(0L);
			this.date_closed = new DateTime(0L);
			this.date_dead = new DateTime(0L);
			this.days_left = 0;
			this.product_index = string.Empty;
			this.product_name = string.Empty;
			this.benefit_amount = new decimal(0);
			this.premium_mode = 0;
			this.premium_amount = new decimal(0);
		}

		/// <summary>
		/// Fills a packet with the application's form data and the contract row, then lets the
		/// plug-in for the contract type work on it. Values are read from the packet only after the
		/// plug-in calls.
		/// </summary>
		public ReportReopenContract(TableBasic t_person, TableBasic t_app, TableBasic t_contract, string r_path)
		{
			// This local copy of the type selects the plug-in; it shadows the field, which is set
			// from it below.
			string the_type = t_contract["Type"].GetString();

			Packet inPacket = new Packet();
			inPacket["FormData"] = t_app["FormData"].GetString();
			TableContract.Pull(inPacket,t_contract);
			// ReportInfoCurrent runs before CanReinstate, and both finish before any field below
			// is read from the packet.
			ContractPlugIn.Invoke(r_path,the_type,inPacket,"ReportInfoCurrent");
			ContractPlugIn.Invoke(r_path,the_type,inPacket,"CanReinstate");

			this.the_type = the_type;
			this.client_name = inPacket.GetString("ReportClientName");
			this.client_sex = inPacket.GetInt32("ReportClientSex");
			this.client_dob = inPacket.GetDateTime("ReportClientDOB");
			this.policy_identity = t_contract["PolicyIdentity"].GetInt64();
			this.policy_number = t_contract["PolicyNumber"].GetString();
			// Paid-to date with its time stripped; it serves as the due date and as the second
			// sort key.
			this.date_due = t_contract["DatePaidTo"].GetDateTime().Date;
			this.date_closed = t_contract["DateClosed"].GetDateTime();
			// Taken from the packet's DateReinstate after the CanReinstate call, with its time
			// stripped.
			this.date_dead = inPacket.GetDateTime("DateReinstate").Date;
			// Both sides are midnight dates, so Days counts whole days. Example: a date_dead three
			// days after today gives 3, and yesterday gives -1.
			this.days_left = (date_dead - System.DateTime.Today).Days;
			this.product_index = t_contract["ProductIndex"].GetString();
			this.product_name = t_contract["ProductName"].GetString();
			this.benefit_amount = inPacket.GetDecimal("ReportBenefitAmount");
			this.premium_mode = inPacket.GetInt32("ReportPremiumMode");
			this.premium_amount = inPacket.GetDecimal("ReportPremiumAmount");


			// convert premium to 'gross' amount

			ContractPlugIn.Invoke(r_path,the_type,inPacket,"GetPayFee Agent");
			// After the "GetPayFee Agent" call, the packet's "PayFee" entry is read as a PayFee
			// object.
			PayFee pay_fee = (PayFee) inPacket["PayFee"];
			// new_gross and old_rate receive their values from CalcGross by ref. The premium read
			// from the packet above goes in as the fee, so premium_amount must be set before this
			// step.
			decimal new_gross = new decimal(0);
			decimal old_rate = new decimal(0);
			decimal new_fee = premium_amount;
			pay_fee.CalcGross(ref new_gross, ref old_rate, new_fee);

			// The stored premium becomes the gross value, and old_rate is not kept.
			premium_amount = new_gross;
		}

		/// <summary>
		/// Sorts by product index ignoring case, then by earlier due date first, then by lower
		/// policy identity first; Math.Sign turns the difference into -1, 0 or 1.
		/// </summary>
		public int Compare(ReportReopenContract that)
		{
			int c = string.Compare(this.product_index,that.product_index,true);
			if (c == 0)
			{
				c = DateTime.Compare(this.date_due,that.date_due);
				if (c == 0)
				{
					c = Math.Sign(this.policy_identity - that.policy_identity);
				}
			}
			return c;
		}
	}


	/// <summary>
	/// Root of the funding report: agents, each with their contracts, plus the report flag telling
	/// whether the rows belong only to the user in my_info or to others as well.
	/// </summary>
	public class ReportFundingResult
	{
		public ReportMyInfo my_info;
		public ArrayList list; // of ReportFundingUser
		public int report; // 0 = empty, 1 = mine only, 2 = someone else's

		/// <summary>
		/// Starts empty with report set to 0; my_info must be non-null before Append is called,
		/// since Append reads my_guid.
		/// </summary>
		public ReportFundingResult(ReportMyInfo my_info)
		{
			this.my_info = my_info;
			list = new ArrayList();
			report = 0;
		}

		/// <summary>
		/// Counts contracts across all agents; the result is 0 when nothing has been appended.
		/// </summary>
		public int TotalCount
		{
			get
			{
				int c = 0;
				int n = list.Count;
				for (int i = 0; i < n; ++i)
				{
					ReportFundingUser o = (ReportFundingUser) list[i];
					c += o.TotalCount;
				}
				return c;
			}
		}

		/// <summary>
		/// Adds one contract row. It first updates the report flag, then routes the row to the
		/// agent with the same guid, creating a new agent and inserting it in name order when none
		/// matches.
		/// </summary>
		public void Append(TableBasic t_user, TableBasic t_person, TableBasic t_contract)
		{
			// Math.Max lets the flag only rise: an own row lifts 0 to 1, any other user's row sets
			// 2, and later own rows leave 2 unchanged. Example: own, other, own gives 1, 2, 2.
			if (string.Compare(my_info.my_guid, t_user.MyGuid, true) == 0)
			{
				report = Math.Max(report,1);
			}
			else
			{
				report = Math.Max(report,2);
			}

			string my_guid = t_user.MyGuid;
			bool found = false;
			int n_left = list.Count;
			for (int i = 0; i < n_left; ++i)
			{
				ReportFundingUser o = (ReportFundingUser) list[i];
				if (string.Compare(my_guid,o.guid,true) == 0)
				{
					o.Append(t_user, t_person, t_contract);
					found = true;
					break;
				}
			}

			if (!found)
			{
				// The new agent is filled with its first contract before insertion and placed
				// before the first agent whose name sorts after it.
				ReportFundingUser fu = new ReportFundingUser(t_user);
				fu.Append(t_user, t_person, t_contract);
				int j = 0;
				for (; j < n_left; ++j)
				{
					int d = fu.Compare((ReportFundingUser) list[j]);
					if (d < 0) break;
				}
				list.Insert(j,fu);
			}
		}
	}


	/// <summary>
	/// One agent in the funding report, with details taken from the user row and contracts kept in
	/// sort order.
	/// </summary>
	public class ReportFundingUser
	{
		public string guid; // of the user (agent)
		public string agent_number;
		public string agent_name;
		public string agency_name;
		public string agency_line_1;
		public string agency_line_2;
		public string agency_city;
		public string agency_state;
		public string agency_country;
		public string agency_zip;
		public string agency_phone;
		public string agency_email;
		public ArrayList list;

		public ReportFundingUser()
		{
			guid = string.Empty;
			agent_number = string.Empty;
			agent_name = string.Empty;
			agency_name = string.Empty;
			agency_line_1 = string.Empty;
			agency_line_2 = string.Empty;
			agency_city = string.Empty;
			agency_state = string.Empty;
			agency_country = string.Empty;
			agency_zip = string.Empty;
			agency_phone = string.Empty;
			agency_email = string.Empty;
			list = new ArrayList();
		}

		/// <summary>
		/// Uses the same field mapping as the reopen agent; agent_name is the sort key.
		/// </summary>
		public ReportFundingUser(TableBasic t_user)
		{
			guid = t_user.MyGuid;
			agent_number = t_user["CompanyNumber"].GetString();

			string user_first = t_user["NameFirst"].GetString();
			string user_middle = t_user["NameMiddle"].GetString();
			string user_last = t_user["NameLast"].GetString();

			agent_name = PersonName.NameFullReverse(user_first,user_middle,user_last);
			agency_name = t_user["OfficeName"].GetString();
			agency_line_1 = t_user["OfficeAddress"].GetString();
			agency_line_2 = t_user["OfficeAddress2"].GetString();
			agency_city = t_user["OfficeCity"].GetString();
			agency_state = t_user["OfficeStateCode"].GetString();
			agency_country = t_user["OfficeCountry"].GetString();
			agency_zip = t_user["OfficeZip"].GetString();
			agency_phone = t_user["OfficePhone"].GetString();
			agency_email = t_user["OfficeEMail"].GetString();
			list = new ArrayList();
		}

		public int TotalCount
		{
			get
			{
				return list.Count;
			}
		}

		/// <summary>
		/// Uses the same layout as ReportReopenUser.Text: labelled parts joined by " - ", with
		/// empty parts left out.
		/// </summary>
		public string Text(int format)
		{
			// append agent info

			string agent = agent_name;
			if (agent_number.Length > 0)
			{
				if (agent.Length > 0) agent += " - ";
				agent += agent_number;
			}

			// append office info

			string tmpOffice = agency_name;
			string combo = AddressMultiline.Assemble(agency_line_1, agency_line_2);
			if (combo.Length > 0)
			{
				if (tmpOffice.Length > 0) tmpOffice += ", ";
				tmpOffice += combo;
			}
			combo = AddressLocale.Assemble(agency_city, agency_state, agency_country, agency_zip);
			if (combo.Length > 0)
			{
				if (tmpOffice.Length > 0) tmpOffice += ", ";
				tmpOffice += combo;
			}

			// append contact info

			string phone = agency_phone;
			string email = agency_email;

			// assemble the final text

			string r_text = string.Empty;

			if (agent.Length > 0)
			{
				if (r_text.Length > 0) r_text += " - ";
				r_text += "Agent: " + agent;
			}

			if (tmpOffice.Length > 0)
			{
				if (r_text.Length > 0) r_text += " - ";
				r_text += "Address: " + tmpOffice;
			}

			if (phone.Length > 0)
			{
				if (r_text.Length > 0) r_text += " - ";
				r_text += "Phone: " + phone;
			}

			if (email.Length > 0)
			{
				if (r_text.Length > 0) r_text += " - ";
				r_text += "E-Mail: " + email;
			}

			return r_text;
		}

		public int Compare(ReportFundingUser that)
		{
			return string.Compare(this.agent_name,that.agent_name,true);
		}

		/// <summary>
		/// Creates the contract entry and inserts it in product, paid-date and policy order, with
		/// ties keeping arrival order.
		/// </summary>
		public void Append(TableBasic t_user, TableBasic t_person, TableBasic t_contract)
		{
			ReportFundingContract contract = new ReportFundingContract(t_user,t_person,t_contract);

			int n_left = list.Count;
			int j = 0;
			for (; j < n_left; ++j)
			{
				int d = contract.Compare((ReportFundingContract) list[j]);
				if (d < 0) break;
			}
			list.Insert(j,contract);
		}
	}


	/// <summary>
	/// One contract in the funding report, with client details parsed from the contract's
	/// DataPerson markup.
	/// </summary>
	public class ReportFundingContract
	{
		public string client_name;
		public int client_sex;
		public DateTime client_dob;
		public string product_index;
		public string product_name;
		public long policy_identity;
		public string policy_number;
		public DateTime date_paid;
		/// <summary>
		/// Days since the paid-to date; the value is negative when the contract is paid beyond
		/// today.
		/// </summary>
		public int days;

		public ReportFundingContract()
		{
			client_name = string.Empty;
			client_sex = 0;
			client_dob = new DateTime(0L);
			product_index = string.Empty;
			product_name = string.Empty;
			policy_identity = 0L;
			policy_number = string.Empty;
			date_paid = new DateTime(0L);
			days = 0;
		}

		/// <summary>
		/// Parses the DataPerson markup with "Packet" as the root name. It takes the client name
		/// from ClientReverse and falls back to ClientNameReverse when that value is absent.
		/// </summary>
		public ReportFundingContract(TableBasic t_user, TableBasic t_person, TableBasic t_contract)
		{
			Packet inPacket = new Packet();
			inPacket.MarkupIn(t_contract["DataPerson"].GetString(),"Packet");
			client_name = inPacket.TestValue("ClientReverse") ? inPacket.GetString("ClientReverse") : inPacket.GetString("ClientNameReverse");
			client_sex = inPacket.GetInt32("ClientSex");
			client_dob = inPacket.GetDateTime("ClientDOB");
			product_index = t_contract["ProductIndex"].GetString();
			product_name = t_contract["ProductName"].GetString();
			policy_identity = t_contract["PolicyIdentity"].GetInt64();
			policy_number = t_contract["PolicyNumber"].GetString();
			date_paid = t_contract["DatePaidTo"].GetDateTime().Date;
			// Both dates are midnight, so Days counts whole days. Example: paid to five days ago
			// gives 5, and paid to tomorrow gives -1.
			days = (System.DateTime.Today - this.date_paid).Days;
		}
		/// <summary>
		/// Uses the same three-key order as the reopen contract, with date_paid as the date key.
		/// </summary>
		public int Compare(ReportFundingContract that)
		{
			int c = string.Compare(this.product_index,that.product_index,true);
			if (c == 0)
			{
				c = DateTime.Compare(this.date_paid,that.date_paid);
				if (c == 0)
				{
					c = Math.Sign(this.policy_identity - that.policy_identity);
				}
			}
			return c;
		}
	}


	/// <summary>
	/// Root of the loan-in report: currencies, each holding agents and their service entries, with
	/// the same report flag as the funding root.
	/// </summary>
	public class ReportLoanInResult
	{
		public ReportMyInfo my_info;
		public ArrayList list; // of ReportLoanInCurrency
		public int report; // 0 = empty, 1 = mine only, 2 = someone else's

		public ReportLoanInResult(ReportMyInfo my_info)
		{
			this.my_info = my_info;
			list = new ArrayList();
			report = 0;
		}

		public int TotalCount
		{
			get
			{
				int c = 0;
				int n = list.Count;
				for (int i = 0; i < n; ++i)
				{
					ReportLoanInCurrency o = (ReportLoanInCurrency) list[i];
					c += o.TotalCount;
				}
				return c;
			}
		}

		/// <summary>
		/// Sets the report flag, then files the row under its contract's currency code, matched
		/// ignoring case. A new currency is filled with the row before it is inserted in code
		/// order.
		/// </summary>
		public void Append(TableBasic t_user, TableBasic t_contract, TableBasic t_service)
		{
			if (string.Compare(my_info.my_guid, t_user.MyGuid, true) == 0)
			{
				report = Math.Max(report,1);
			}
			else
			{
				report = Math.Max(report,2);
			}

			string my_currency = t_contract["CurrencyCode"].GetString();

			bool found = false;

			int n_left = list.Count;
			for (int i = 0; i < n_left; ++i)
			{
				ReportLoanInCurrency o = (ReportLoanInCurrency) list[i];
				if (string.Compare(my_currency,o.c_code,true) == 0)
				{
					o.Append(t_user, t_contract, t_service);
					found = true;
					break;
				}
			}

			if (!found)
			{
				ReportLoanInCurrency o = new ReportLoanInCurrency(my_currency);
				o.Append(t_user, t_contract, t_service);

				int j = 0;
				for (; j < n_left; ++j)
				{
					int d = o.Compare((ReportLoanInCurrency) list[j]);
					if (d < 0) break;
				}
				list.Insert(j,o);
			}
		}
	}

	/// <summary>
	/// One currency of the loan-in report, holding ReportLoanInUser entries in agent-name order.
	/// </summary>
	public class ReportLoanInCurrency
	{
		public string c_code;
		public string c_name;
		public System.Globalization.NumberFormatInfo form_info;

		public ArrayList list; // of ReportLoanInUser

		public ReportLoanInCurrency()
		{
			c_code = string.Empty;
			c_name = string.Empty;
			form_info = TextForm.CurrencyInfoCurrent;
			list = new ArrayList();
		}

		public ReportLoanInCurrency(string currency)
		{
			c_code = currency;
			c_name = TextForm.GetCurrencyName(currency);
			form_info = TextForm.GetCurrencyInfo(currency);
			list = new ArrayList();
		}

		public int TotalCount
		{
			get
			{
				int c = 0;
				int n = list.Count;
				for (int i = 0; i < n; ++i)
				{
					ReportLoanInUser o = (ReportLoanInUser) list[i];
					c += o.TotalCount;
				}
				return c;
			}
		}

		/// <summary>
		/// Sums every agent's balance in this currency as decimal; the result is 0 when there are
		/// no agents.
		/// </summary>
		public decimal TotalBalance
		{
			get
			{
				decimal t = new decimal(0);
				int n = list.Count;
				for (int i = 0; i < n; ++i)
				{
					ReportLoanInUser o = (ReportLoanInUser) list[i];
					t += o.TotalBalance;
				}
				return t;
			}
		}

		public int Compare(ReportLoanInCurrency that)
		{
			return string.Compare(this.c_code,that.c_code,true);
		}

		/// <summary>
		/// Finds the agent by guid, ignoring case, or creates one, then adds the service row to it.
		/// A new agent is placed before the first name that sorts after its own.
		/// </summary>
		public void Append(TableBasic t_user, TableBasic t_contract, TableBasic t_service)
		{
			string my_guid = t_user.MyGuid;

			bool found = false;

			int n_left = list.Count;
			for (int i = 0; i < n_left; ++i)
			{
				ReportLoanInUser report_user = (ReportLoanInUser) list[i];
				if (string.Compare(my_guid,report_user.guid,true) == 0)
				{
					report_user.Append(t_user, t_contract, t_service);
					found = true;
					break;
				}
			}

			if (!found)
			{
				ReportLoanInUser report_user = new ReportLoanInUser(t_user);
				report_user.Append(t_user, t_contract, t_service);

				int j = 0;
				for (; j < n_left; ++j)
				{
					int d = report_user.Compare((ReportLoanInUser) list[j]);
					if (d < 0)
					{
						break;
					}
				}
				list.Insert(j,report_user);
			}
		}
	}

	/// <summary>
	/// One agent within a loan-in currency, with office details and ReportLoanInService entries.
	/// </summary>
	public class ReportLoanInUser
	{
		public string guid; // of the user (agent)
		public string agent_number;
		public string agent_name;
		public string agency_name;
		public string agency_line_1;
		public string agency_line_2;
		public string agency_city;
		public string agency_state;
		public string agency_country;
		public string agency_zip;
		public string agency_phone;
		public string agency_email;

		public ArrayList list;

		public ReportLoanInUser()
		{
			guid = string.Empty;
			agent_number = string.Empty;
			agent_name = string.Empty;
			agency_name = string.Empty;
			agency_line_1 = string.Empty;
			agency_line_2 = string.Empty;
			agency_city = string.Empty;
			agency_state = string.Empty;
			agency_country = string.Empty;
			agency_zip = string.Empty;
			agency_phone = string.Empty;
			agency_email = string.Empty;
			
			list = new ArrayList();
		}

		public ReportLoanInUser(TableBasic t_user)
		{
			guid = t_user.MyGuid;
			agent_number = t_user["CompanyNumber"].GetString();

			string user_first = t_user["NameFirst"].GetString();
			string user_middle = t_user["NameMiddle"].GetString();
			string user_last = t_user["NameLast"].GetString();

			agent_name = PersonName.NameFullReverse(user_first,user_middle,user_last);
			agency_name = t_user["OfficeName"].GetString();
			agency_line_1 = t_user["OfficeAddress"].GetString();
			agency_line_2 = t_user["OfficeAddress2"].GetString();
			agency_city = t_user["OfficeCity"].GetString();
			agency_state = t_user["OfficeStateCode"].GetString();
			agency_country = t_user["OfficeCountry"].GetString();
			agency_zip = t_user["OfficeZip"].GetString();
			agency_phone = t_user["OfficePhone"].GetString();
			agency_email = t_user["OfficeEMail"].GetString();

			list = new ArrayList();
		}

		public int TotalCount
		{
			get
			{
				return list.Count;
			}
		}

		/// <summary>
		/// Sums the balance field of each service entry as decimal.
		/// </summary>
		public decimal TotalBalance
		{
			get
			{
				decimal t = new decimal(0);
				int n = list.Count;
				for (int i = 0; i < n; ++i)
				{
					ReportLoanInService o = (ReportLoanInService) list[i];
					t += o.balance;
				}
				return t;
			}
		}

		public string Text(int format)
		{
			// append agent info

			string agent = agent_name;
			if (agent_number.Length > 0)
			{
				if (agent.Length > 0) agent += " - ";
				agent += agent_number;
			}

			// append office info

			string tmpOffice = agency_name;
			string combo = AddressMultiline.Assemble(agency_line_1, agency_line_2);
			if (combo.Length > 0)
			{
				if (tmpOffice.Length > 0) tmpOffice += ", ";
				tmpOffice += combo;
			}
			combo = AddressLocale.Assemble(agency_city, agency_state, agency_country, agency_zip);
			if (combo.Length > 0)
			{
				if (tmpOffice.Length > 0) tmpOffice += ", ";
				tmpOffice += combo;
			}

			// append contact info

			string phone = agency_phone;
			string email = agency_email;

			// assemble the final text

			string r_text = string.Empty;

			if (agent.Length > 0)
			{
				if (r_text.Length > 0) r_text += " - ";
				r_text += "Agent: " + agent;
			}

			if (tmpOffice.Length > 0)
			{
				if (r_text.Length > 0) r_text += " - ";
				r_text += "Address: " + tmpOffice;
			}

			if (phone.Length > 0)
			{
				if (r_text.Length > 0) r_text += " - ";
				r_text += "Phone: " + phone;
			}

			if (email.Length > 0)
			{
				if (r_text.Length > 0) r_text += " - ";
				r_text += "E-Mail: " + email;
			}

			return r_text;
		}

		public int Compare(ReportLoanInUser that)
		{
			return string.Compare(this.agent_name,that.agent_name,true);
		}

		/// <summary>
		/// Builds a ReportLoanInService from the three rows and inserts it before the first entry
		/// it compares less than, using that type's Compare.
		/// </summary>
		public void Append(TableBasic t_user, TableBasic t_contract, TableBasic t_service)
		{
			ReportLoanInService contract = new ReportLoanInService(t_user,t_contract,t_service);

			int n_left = list.Count;

			int j = 0;
			for (; j < n_left; ++j)
			{
				int d = contract.Compare((ReportLoanInService) list[j]);
				if (d < 0)
				{
					break;
				}
			}
			list.Insert(j,contract);
		}
	}



	/// <summary>
	/// Root of the loan-out report: currencies, each holding ReportLoanOutUser entries, with the
	/// same report flag as the other roots.
	/// </summary>
	public class ReportLoanOutResult
	{
		public ReportMyInfo my_info;
		public ArrayList list; // of ReportLoanOutCurrency
		public int report; // 0 = empty, 1 = mine only, 2 = someone else's

		public ReportLoanOutResult(ReportMyInfo my_info)
		{
			this.my_info = my_info;
			list = new ArrayList();
			report = 0;
		}

		public int TotalCount
		{
			get
			{
				int c = 0;
				int n = list.Count;
				for (int i = 0; i < n; ++i)
				{
					ReportLoanOutCurrency o = (ReportLoanOutCurrency) list[i];
					c += o.TotalCount;
				}
				return c;
			}
		}

		/// <summary>
		/// Sets the report flag and routes the row by its contract's currency code, creating the
		/// currency entry in code order when it is missing.
		/// </summary>
		public void Append(TableBasic t_user, TableBasic t_contract, TableBasic t_trans)
		{
			if (string.Compare(my_info.my_guid, t_user.MyGuid, true) == 0)
			{
				report = Math.Max(report,1);
			}
			else
			{
				report = Math.Max(report,2);
			}

			string my_currency = t_contract["CurrencyCode"].GetString();

			bool found = false;

			int n_left = list.Count;
			for (int i = 0; i < n_left; ++i)
			{
				ReportLoanOutCurrency o = (ReportLoanOutCurrency) list[i];
				if (string.Compare(my_currency,o.c_code,true) == 0)
				{
					o.Append(t_user, t_contract, t_trans);
					found = true;
					break;
				}
			}

			if (!found)
			{
				ReportLoanOutCurrency o = new ReportLoanOutCurrency(my_currency);
				o.Append(t_user, t_contract, t_trans);

				int j = 0;
				for (; j < n_left; ++j)
				{
					int d = o.Compare((ReportLoanOutCurrency) list[j]);
					if (d < 0) break;
				}
				list.Insert(j,o);
			}
		}
	}

	/// <summary>
	/// One currency of the loan-out report; its totals are sums over ReportLoanOutUser entries kept
	/// in agent-name order.
	/// </summary>
	public class ReportLoanOutCurrency
	{
		public string c_code;
		public string c_name;
		public System.Globalization.NumberFormatInfo form_info;

		public ArrayList list; // of ReportLoanOutUser

		public ReportLoanOutCurrency()
		{
			c_code = string.Empty;
			c_name = string.Empty;
			form_info = TextForm.CurrencyInfoCurrent;
			list = new ArrayList();
		}

		public ReportLoanOutCurrency(string currency)
		{
			c_code = currency;
			c_name = TextForm.GetCurrencyName(currency);
			form_info = TextForm.GetCurrencyInfo(currency);
			list = new ArrayList();
		}

		public int TotalCount
		{
			get
			{
				int c = 0;
				int n = list.Count;
				for (int i = 0; i < n; ++i)
				{
					ReportLoanOutUser o = (ReportLoanOutUser) list[i];
					c += o.TotalCount;
				}
				return c;
			}
		}

		/// <summary>
		/// Sums the agents' TotalAmount values as decimal; the result is 0 when the list is empty.
		/// </summary>
		public decimal TotalAmount
		{
			get
			{
				decimal t = new decimal(0);
				int n = list.Count;
				for (int i = 0; i < n; ++i)
				{
					ReportLoanOutUser o = (ReportLoanOutUser) list[i];
					t += o.TotalAmount;
				}
				return t;
			}
		}

		public int Compare(ReportLoanOutCurrency that)
		{
			return string.Compare(this.c_code,that.c_code,true);
		}

		/// <summary>
		/// Uses the same find-or-insert by guid as the other currency nodes, passing the
		/// transaction row down to the agent.
		/// </summary>
		public void Append(TableBasic t_user, TableBasic t_contract, TableBasic t_trans)
		{
			string my_guid = t_user.MyGuid;

			bool found = false;

			int n_left = list.Count;
			for (int i = 0; i < n_left; ++i)
			{
				ReportLoanOutUser report_user = (ReportLoanOutUser) list[i];
				if (string.Compare(my_guid,report_user.guid,true) == 0)
				{
					report_user.Append(t_user, t_contract, t_trans);
					found = true;
					break;
				}
			}

			if (!found)
			{
				ReportLoanOutUser report_user = new ReportLoanOutUser(t_user);
				report_user.Append(t_user, t_contract, t_trans);

				int j = 0;
				for (; j < n_left; ++j)
				{
					int d = report_user.Compare((ReportLoanOutUser) list[j]);
					if (d < 0)
					{
						break;
					}
				}
				list.Insert(j,report_user);
			}
		}
	}
}
