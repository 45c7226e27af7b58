/*
 * Holds one agent's contact details and a list of ReportLoanOutTrans entries for that agent,
 * sorted by the entries' own Compare. The loading constructor copies the user row's name, company
 * number and office fields. Append builds a transaction entry from the user, contract and
 * transaction rows and inserts it in place. TotalCount and TotalAmount count the entries and add
 * up their amount fields on every read, Text formats the non-empty contact details into one line,
 * and Compare orders agents by name ignoring case.
 */
using System;
using System.Collections;
using Library;
using DataNetModule;
using DataNetCommon;

namespace MelmeVex
{
    /// <summary>
    /// This stores all of the relevant information regarding a user (agent, agency).
    /// </summary>
	public class ReportLoanOutUser
    {
        //------------------------------------------------------------
        //   Variables
        //------------------------------------------------------------
        public String guid;

        public String agent_number;
        public String agent_name;

        public String agency_name;
        public String agency_line_1;
        public String agency_line_2;
        public String agency_city;
        public String agency_state;
        public String agency_country;
        public String agency_zip;
        public String agency_phone;
        public String agency_email;

        /// <summary>
        /// Holds ReportLoanOutTrans items, which Append keeps in their Compare order.
        /// </summary>
        public ArrayList list;

        //============================================================
        //   ReportLoanOutUser
        //============================================================
        public ReportLoanOutUser()
        {
            guid = String.Empty;

            agent_number = String.Empty;
            agent_name = String.Empty;

            agency_name = String.Empty;
            agency_line_1 = String.Empty;
            agency_line_2 = String.Empty;
            agency_city = String.Empty;
            agency_state = String.Empty;
            agency_country = String.Empty;
            agency_zip = String.Empty;
            agency_phone = String.Empty;
            agency_email = String.Empty;

            list = new ArrayList();
        }
		//============================================================
		//   ReportLoanOutUser
		//============================================================
		public ReportLoanOutUser(TableBasic t_user)
		{
            guid = t_user.MyGuid;

            agent_number = t_user["CompanyNumber"].GetString();
            String n_first = t_user["NameFirst"].GetString();
            String n_middle = t_user["NameMiddle"].GetString();
            String n_last = t_user["NameLast"].GetString();
            // NameFullReverse builds the display name from the first, middle and last names, and
            // Compare sorts on this value.
            agent_name = PersonName.NameFullReverse(n_first, n_middle, n_last);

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

        //------------------------------------------------------------
        //   TotalCount
        //------------------------------------------------------------
        public int TotalCount
        {
            get
            {
                // There is one entry per transaction, so this is the transaction count.
                return list.Count;
            }
        }

        //------------------------------------------------------------
        //   TotalAmount
        //------------------------------------------------------------
        public Decimal TotalAmount
        {
            get
            {
                Decimal result;

                result = 0;

                for (int i=0,i_s=list.Count; i<i_s; i++)
                {
                    ReportLoanOutTrans t = (ReportLoanOutTrans)list[i];

                    // An empty list gives 0. Amounts are added as stored, so any negative amount
                    // lowers the total.
                    result += t.amount;
                }

                return result;
            }
        }

        //============================================================
        //   Text
        //============================================================
        public String Text(int format)
        {
            // Name and company number are joined by " - " only when both are present; for example,
            // a name N and number "B9" give "N - B9".
            String s_agent = this.agent_name;
            if (this.agent_number.Length > 0)
            {
                if (s_agent.Length > 0) s_agent = s_agent + " - ";
                s_agent = s_agent + this.agent_number;
            }

            String s_agency = this.agency_name;
            String s_add = AddressMultiline.Assemble(
                this.agency_line_1,
                this.agency_line_2);
            String s_loc = AddressLocale.Assemble(
                this.agency_city,
                this.agency_state,
                this.agency_country,
                this.agency_zip);
            // The address lines and then the locale are appended with ", ", each only if
            // non-empty, so a missing office name does not leave a leading comma.
            if (s_add.Length > 0)
            {
                if (s_agency.Length > 0) s_agency = s_agency + ", ";
                s_agency = s_agency + s_add;
            }
            if (s_loc.Length > 0)
            {
                if (s_agency.Length > 0) s_agency = s_agency + ", ";
                s_agency = s_agency + s_loc;
            }

            String s_phone = this.agency_phone;
            String s_email = this.agency_email;

            String result = String.Empty;

            // Parts are labelled and joined by " - " in a fixed order: agent, address, phone,
            // e-mail. Missing parts are skipped entirely, and a user with every field empty yields
            // an empty string.
            if (s_agent.Length > 0)
            {
                if (result.Length > 0) result = result + " - ";
                result = result + "Agent: " + s_agent;
            }

            if (s_agency.Length > 0)
            {
                if (result.Length > 0) result = result + " - ";
                result = result + "Address: " + s_agency;
            }

            if (s_phone.Length > 0)
            {
                if (result.Length > 0) result = result + " - ";
                result = result + "Phone: " + s_phone;
            }

            if (s_email.Length > 0)
            {
                if (result.Length > 0) result = result + " - ";
                result = result + "E-Mail: " + s_email;
            }

            return result;
        }
        
        //============================================================
        //   Compare
        //============================================================
        public int Compare(ReportLoanOutUser that)
		{
			// Compares the reversed names built in the constructor, ignoring case.
			return String.Compare(this.agent_name, that.agent_name, true);
		}

		//============================================================
		//   Append
		//============================================================
        public void Append(TableBasic t_user, TableBasic t_contract, TableBasic t_trans)
		{
            // The new entry is built before the scan, because its own Compare is used to find its
            // slot.
            ReportLoanOutTrans t = new ReportLoanOutTrans(t_user, t_contract, t_trans);

			int c = this.list.Count;
			int i = 0;
			// Stops at the first entry that sorts after the new one. Ties go after existing equal
			// entries, and an empty list inserts at 0.
			for (; i<c; i++)
			{
				if (t.Compare((ReportLoanOutTrans)this.list[i]) < 0) break;
			}
			this.list.Insert(i, t);
		}
	}
}
