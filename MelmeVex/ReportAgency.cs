/*
 * Builds a sorted, three-level tree of contracts for a grace report. ReportGraceResult groups rows
 * by currency code, each ReportGraceCurrency groups them by user GUID, and each ReportGraceUser
 * keeps ReportGraceContract entries built from the raw tables. Callers feed one set of rows at a
 * time through ReportGraceResult.Append, which passes the same arguments down the chain, creating
 * any missing node and inserting it in sorted position so the lists stay ordered without a
 * separate sort. Counts and amounts are summed from the child lists each time they are read.
 * ReportReopenResult follows the same currency grouping with an extra application table passed
 * through.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Globalization;
using Library;

namespace MelmeVex
{
	/// <summary>
	/// Root of the grace report; list holds ReportGraceCurrency nodes ordered by currency code,
	/// ignoring case.
	/// </summary>
	public class ReportGraceResult
	{
		public ReportMyInfo my_info;
		public ArrayList list;
		/// <summary>
		/// Starts at 0 while empty, becomes 1 once rows for the my_info user have been added, and
		/// becomes 2 as soon as any row for a different user appears; Math.Max means it only rises,
		/// so a later row for the owner cannot move it back from 2 to 1.
		/// </summary>
		public int report;

		public ReportGraceResult(ReportMyInfo my_info)
		{
			this.my_info = my_info;
			this.list = new ArrayList();
			report = 0;
		}

		/// <summary>
		/// Number of contracts across all currencies, summed through each currency's per-user
		/// counts; 0 for an empty list.
		/// </summary>
		public int TotalCount
		{
			get
			{
				int count = 0;
				int length = this.list.Count;
				for (int loop = 0; loop < length; ++loop)
				{
					ReportGraceCurrency currency = (ReportGraceCurrency)list[loop];
					count += currency.TotalCount;
				}
				return count;
			}
		}

		public void Append(
			TableBasic t_user,
			TableBasic t_person,
			TableBasic t_contract,
			string r_path)
		{
			// User GUIDs are compared ignoring case, so the same GUID in different letter case
			// still counts as the report owner.
			if (string.Compare(my_info.my_guid, t_user.MyGuid, true) == 0)
			{
				this.report = Math.Max(this.report, 1);
			}
			else
			{
				this.report = Math.Max(this.report, 2);
			}
			string s_currency = t_contract["CurrencyCode"].GetString();

			// Linear search for an existing node with the same currency code, ignoring case; the
			// first match takes the row and the loop stops there.
			bool bool_append = false;
			int list_count = this.list.Count;
			for (int list_i = 0; list_i < list_count; ++list_i)
			{
				ReportGraceCurrency currency = (ReportGraceCurrency)list[list_i];
				if (string.Compare(s_currency, currency.c_code, true) == 0)
				{
					currency.Append(t_user, t_person, t_contract, r_path);
					bool_append = true;
					break;
				}
			}
			if (!bool_append)
			{
				ReportGraceCurrency new_currency = new ReportGraceCurrency(s_currency);
				new_currency.Append(t_user, t_person, t_contract, r_path);
				// The insertion point is the first node whose code sorts after the new one, or the
				// end of the list. With CAD and USD present, EUR compares greater than CAD and
				// less than USD, so it goes in at index 1. list_count was read before the insert,
				// so the loop only visits nodes that already existed.
				int list_insert = 0;
				for (; list_insert < list_count; ++list_insert)
				{
					if (new_currency.Compare((ReportGraceCurrency)list[list_insert]) < 0)
					{
						break;
					}
				}
				list.Insert(list_insert, new_currency);
			}
		}
	}

	/// <summary>
	/// One currency's branch; c_name and form_info come from TextForm for the code, and list holds
	/// ReportGraceUser nodes ordered by agent name.
	/// </summary>
	public class ReportGraceCurrency
	{
		public string c_code;
		public string c_name;
		public NumberFormatInfo form_info;
		public ArrayList list;

		public ReportGraceCurrency()
		{
			this.c_code = string.Empty;
			this.c_name = string.Empty;
			this.form_info = TextForm.CurrencyInfoCurrent;
			this.list = new ArrayList();
		}

		public ReportGraceCurrency(string currency)
		{
			this.c_code = currency;
			this.c_name = TextForm.GetCurrencyName(currency);
			this.form_info = TextForm.GetCurrencyInfo(currency);
			this.list = new ArrayList();
		}

		public int TotalCount
		{
			get
			{
				int count = 0;
				int length = this.list.Count;
				for (int loop = 0; loop < length; ++loop)
				{
					ReportGraceUser user = (ReportGraceUser)list[loop];
					count += user.TotalCount;
				}
				return count;
			}
		}

		/// <summary>
		/// Sum of all contract totals for this currency, taken from each user's TotalAmount; 0.0m
		/// when no users are present.
		/// </summary>
		public decimal TotalAmount
		{
			get
			{
				decimal amount = 0.0m;
				int length = this.list.Count;
				for (int loop = 0; loop < length; ++loop)
				{
					ReportGraceUser user = (ReportGraceUser)list[loop];
					amount += user.TotalAmount;
				}
				return amount;
			}
		}

		/// <summary>
		/// Case-insensitive, culture-sensitive comparison of codes; callers only test for a
		/// negative result.
		/// </summary>
		public int Compare(ReportGraceCurrency that)
		{
			return string.Compare(this.c_code, that.c_code, true);
		}

		public void Append(
			TableBasic t_user,
			TableBasic t_person,
			TableBasic t_contract,
			string r_path)
		{
			// Users are matched by GUID, ignoring case, but sorted by agent name, so two users
			// with the same name stay separate entries. A new user goes before the first existing
			// one whose name sorts after it, which places it after any user with an equal name.
			string the_guid = t_user.MyGuid;

			bool bool_append = false;
			int list_count = this.list.Count;
			for (int list_i = 0; list_i < list_count; ++list_i)
			{
				ReportGraceUser user = (ReportGraceUser)list[list_i];
				if (string.Compare(the_guid, user.guid, true) == 0)
				{
					user.Append(t_user, t_person, t_contract, r_path);
					bool_append = true;
					break;
				}
			}
			if (!bool_append)
			{
				ReportGraceUser new_user = new ReportGraceUser(t_user);
				new_user.Append(t_user, t_person, t_contract, r_path);
				int list_insert = 0;
				for (; list_insert < list_count; ++list_insert)
				{
					if (new_user.Compare((ReportGraceUser)list[list_insert]) < 0)
					{
						break;
					}
				}
				list.Insert(list_insert, new_user);
			}
		}
	}

	/// <summary>
	/// One agent within a currency. The office details are copied once, from the first row seen for
	/// that GUID; later rows for the same GUID only add contracts.
	/// </summary>
	public class ReportGraceUser
	{
		public string guid;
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

		public ReportGraceUser()
		{
			this.guid = string.Empty;
			this.agent_number = string.Empty;
			this.agent_name = string.Empty;
			this.agency_name = string.Empty;
			this.agency_line_1 = string.Empty;
			this.agency_line_2 = string.Empty;
			this.agency_city = string.Empty;
			this.agency_state = string.Empty;
			this.agency_country = string.Empty;
			this.agency_zip = string.Empty;
			this.agency_phone = string.Empty;
			this.agency_email = string.Empty;
			this.list = new ArrayList();
		}

		public ReportGraceUser(TableBasic t_user)
		{
			this.guid = t_user.MyGuid;
			this.agent_number = t_user["CompanyNumber"].GetString();
			string gn_name_first = t_user["NameFirst"].GetString();
			string gn_name_middle = t_user["NameMiddle"].GetString();
			string gn_name_last = t_user["NameLast"].GetString();
			// The full name is built by PersonName.NameFullReverse from the three name columns,
			// and Compare uses it as the sort key.
			this.agent_name = PersonName.NameFullReverse(gn_name_first, gn_name_middle, gn_name_last);
			this.agency_name = t_user["OfficeName"].GetString();
			this.agency_line_1 = t_user["OfficeAddress"].GetString();
			this.agency_line_2 = t_user["OfficeAddress2"].GetString();
			this.agency_city = t_user["OfficeCity"].GetString();
			this.agency_state = t_user["OfficeStateCode"].GetString();
			this.agency_country = t_user["OfficeCountry"].GetString();
			this.agency_zip = t_user["OfficeZip"].GetString();
			this.agency_phone = t_user["OfficePhone"].GetString();
			this.agency_email = t_user["OfficeEMail"].GetString();
			this.list = new ArrayList();
		}

		/// <summary>
		/// Each list entry is one contract, so the count is the list size.
		/// </summary>
		public int TotalCount
		{
			get
			{
				return this.list.Count;
			}
		}

		public decimal TotalAmount
		{
			get
			{
				decimal amount = 0.0m;
				int length = this.list.Count;
				for (int loop = 0; loop < length; ++loop)
				{
					ReportGraceContract contract = (ReportGraceContract)list[loop];
					amount += contract.total_amount;
				}
				return amount;
			}
		}

		/// <summary>
		/// Builds a single line whose parts are joined by a dash separator, adding each labelled
		/// part only when it is non-empty, so no leading or doubled separators appear. The agent
		/// part is the name followed by the number. The address part joins the office name, the
		/// assembled street lines and the locale with commas. For example, with only a name and a
		/// phone set, the result is Agent: and the name, a dash, then Phone: and the number.
		/// </summary>
		public string Text(int format)
		{
			string my_agent = this.agent_name;
			string my_number = this.agent_number;
			if (my_number.Length > 0)
			{
				if (my_agent.Length > 0) my_agent += " - ";
				my_agent += my_number;
			}

			string my_agency_line_1 = this.agency_name;
			string my_agency_line_2 = AddressMultiline.Assemble(this.agency_line_1, this.agency_line_2);
			string my_agency_locale = AddressLocale.Assemble(this.agency_city, this.agency_state,
				this.agency_country, this.agency_zip);
			if (my_agency_line_2.Length > 0)
			{
				if (my_agency_line_1.Length > 0) my_agency_line_1 += ", ";
				my_agency_line_1 += my_agency_line_2;
			}
			if (my_agency_locale.Length > 0)
			{
				if (my_agency_line_1.Length > 0) my_agency_line_1 += ", ";
				my_agency_line_1 += my_agency_locale;
			}

			string my_agency_phone = this.agency_phone;
			string my_agency_email = this.agency_email;

			string s_text = string.Empty;
			if (my_agent.Length > 0)
			{
				if (s_text.Length > 0) s_text += " - ";
				s_text += "Agent: " + my_agent;
			}
			if (my_agency_line_1.Length > 0)
			{
				if (s_text.Length > 0) s_text += " - ";
				s_text += "Address: " + my_agency_line_1;
			}
			if (my_agency_phone.Length > 0)
			{
				if (s_text.Length > 0) s_text += " - ";
				s_text += "Phone: " + my_agency_phone;
			}
			if (my_agency_email.Length > 0)
			{
				if (s_text.Length > 0) s_text += " - ";
				s_text += "E-Mail: " + my_agency_email;
			}
			return s_text;
		}

		public int Compare(ReportGraceUser that)
		{
			return string.Compare(this.agent_name, that.agent_name, true);
		}

		/// <summary>
		/// Every call creates a new contract entry with no duplicate check, so the same contract
		/// fed twice is listed twice. The entry is inserted before the first existing one that
		/// sorts after it.
		/// </summary>
		public void Append(
			TableBasic t_user,
			TableBasic t_person,
			TableBasic t_contract,
			string r_path)
		{
			ReportGraceContract contract = new ReportGraceContract(t_user, t_person, t_contract, r_path);
			int list_count = this.list.Count;
			int list_insert = 0;
			for (; list_insert < list_count; ++list_insert)
			{
				if (contract.Compare((ReportGraceContract)list[list_insert]) < 0)
				{
					break;
				}
			}
			list.Insert(list_insert, contract);
		}
	}

	/// <summary>
	/// One contract line of the grace report, filled from the contract row and its stored person
	/// packet.
	/// </summary>
	public class ReportGraceContract
	{
		public string client_name;
		public int client_sex;
		public DateTime client_dob;
		public string the_type;
		public string product_index;
		public string product_name;
		public long policy_identity;
		public string policy_number;
		public DateTime date_due;
		public int days_late;
		public DateTime date_grace;
		public decimal total_amount;

		public ReportGraceContract()
		{
			this.client_name = string.Empty;
			this.client_sex = 0;
			this.client_dob = new DateTime(0);
			this.the_type = string.Empty;
			this.product_index = string.Empty;
			this.product_name = string.Empty;
			this.policy_identity = 0;
			this.policy_number = string.Empty;
			this.date_due = new DateTime(0);
			this.days_late = 0;
			this.date_grace = new DateTime(0);
			this.total_amount = 0.0m;
		}

		public ReportGraceContract(
			TableBasic t_user,
			TableBasic t_person,
			TableBasic t_contract,
			string r_path)
		{
			string s_type = t_contract["Type"].GetString();

			Packet pack_contract = new Packet();
			TableContract.Pull(pack_contract, t_contract);
			// The plug-in for this contract type receives pack_contract before DateLapse is read
			// from that same packet below, so this call must stay ahead of the date_grace
			// assignment.
			ContractPlugIn.Invoke(r_path, s_type, pack_contract, "CanLapse");

			Packet pack_person = new Packet();
			pack_person.MarkupIn(t_contract["DataPerson"].GetString(), "Packet");

			// ClientReverse is used when the packet has it; otherwise ClientNameReverse is used.
			this.client_name = pack_person.TestValue("ClientReverse") ?
				pack_person.GetString("ClientReverse") : pack_person.GetString("ClientNameReverse");
			this.client_sex = pack_person.GetInt32("ClientSex");
			this.client_dob = pack_person.GetDateTime("ClientDOB");
			this.the_type = s_type;
			this.product_index = t_contract["ProductIndex"].GetString();
			this.product_name = t_contract["ProductName"].GetString();
			this.policy_identity = t_contract["PolicyIdentity"].GetInt64();
			this.policy_number = t_contract["PolicyNumber"].GetString();
			// The time of day is dropped so that days_late counts whole calendar days.
			this.date_due = t_contract["DatePaidTo"].GetDateTime().Date;
			// Days from the paid-to date up to today. A paid-to date 10 days ago gives 10; a
			// paid-to date in the future gives a negative number.
			this.days_late = (DateTime.Today - this.date_due).Days;
			this.date_grace = pack_contract.GetDateTime("DateLapse").Date;
			this.total_amount = t_contract["Total"].GetDecimal();
		}

		/// <summary>
		/// Orders by product index ignoring case, then by earlier due date first, then by lower
		/// policy identity, with Math.Sign turning that last difference into -1, 0 or 1.
		/// </summary>
		public int Compare(ReportGraceContract that)
		{
			int cmp = string.Compare(this.product_index, that.product_index, true);
			if (cmp == 0)
			{
				cmp = DateTime.Compare(this.date_due, that.date_due);
				if (cmp == 0)
				{
					cmp = Math.Sign(this.policy_identity - that.policy_identity);
				}
			}
			return cmp;
		}
	}

	/// <summary>
	/// Same root shape as ReportGraceResult, for reopen reports. Rows are grouped by contract
	/// currency code into ReportReopenCurrency nodes kept in code order, and report follows the
	/// same 0, 1 or 2 rule for the owner versus other users.
	/// </summary>
	public class ReportReopenResult
	{
		public ReportMyInfo my_info;
		public ArrayList list;
		public int report;

		public ReportReopenResult(ReportMyInfo my_info)
		{
			this.my_info = my_info;
			this.list = new ArrayList();
			report = 0;
		}

		public int TotalCount
		{
			get
			{
				int count = 0;
				int length = this.list.Count;
				for (int loop = 0; loop < length; ++loop)
				{
					ReportReopenCurrency currency = (ReportReopenCurrency)list[loop];
					count += currency.TotalCount;
				}
				return count;
			}
		}

		public void Append(
			TableBasic t_user,
			TableBasic t_person,
			TableBasic t_app,
			TableBasic t_contract,
			string r_path)
		{
			if (string.Compare(my_info.my_guid, t_user.MyGuid, true) == 0)
			{
				this.report = Math.Max(this.report, 1);
			}
			else
			{
				this.report = Math.Max(this.report, 2);
			}
			string s_currency = t_contract["CurrencyCode"].GetString();

			bool bool_append = false;
			int list_count = this.list.Count;
			for (int list_i = 0; list_i < list_count; ++list_i)
			{
				ReportReopenCurrency currency = (ReportReopenCurrency)list[list_i];
				if (string.Compare(s_currency, currency.c_code, true) == 0)
				{
					currency.Append(t_user, t_person, t_app, t_contract, r_path);
					bool_append = true;
					break;
				}
			}
			if (!bool_append)
			{
				ReportReopenCurrency new_currency = new ReportReopenCurrency(s_currency);
				new_currency.Append(t_user, t_person, t_app, t_contract, r_path);
				int list_insert = 0;
				for (; list_insert < list_count; ++list_insert)
				{
					if (new_currency.Compare((ReportReopenCurrency)list[list_insert]) < 0)
					{
						break;
					}
				}
				list.Insert(list_insert, new_currency);
			}
		}
	}
}
