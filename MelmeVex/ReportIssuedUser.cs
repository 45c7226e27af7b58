/*
 * Holds one agent's contact details and the issued contracts credited to that agent, kept in
 * contract sort order. The loading constructor copies the user row's name, company number and
 * office address fields, and builds the agent name in reversed form. Append builds a
 * ReportIssuedContract from the tables and inserts it in place, and the totals count that list and
 * sum its benefit amounts. Text joins the non-empty details into one line, and Compare orders
 * users by agent name ignoring case.
 */
using System;
using System.Collections;
using Library;
using DataNetModule;
using DataNetCommon;

namespace MelmeVex
{
    /// <summary>
    /// This stores all of the relevant information regarding a user 
    /// (agent, agency).
    /// </summary>
	public class ReportIssuedUser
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
        /// Holds ReportIssuedContract items ordered by product index and then by policy identity.
        /// </summary>
        public ArrayList list;

        //============================================================
        //  ReportIssuedUser
        //============================================================
        public ReportIssuedUser()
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
		//   ReportIssuedUser
        //============================================================
		public ReportIssuedUser(TableBasic t_user)
		{
            // ReportIssuedCurrency.Append matches on this GUID to send later contracts to this
            // same user.
            guid = t_user.MyGuid;

            agent_number = t_user["CompanyNumber"].GetString();
            String n_first = t_user["NameFirst"].GetString();
            String n_middle = t_user["NameMiddle"].GetString();
            String n_last = t_user["NameLast"].GetString();
            // The reversed full name is also the sort key that Compare uses.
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
                // Each list entry is one contract, so this count is the number of issued
                // contracts.
                return list.Count;
            }
        }

        //------------------------------------------------------------
        //   TotalBenefit
        //------------------------------------------------------------
        public Decimal TotalBenefit
        {
            get
            {
                Decimal result;

                result = 0;

                for (int i=0,i_s=list.Count; i<i_s; i++)
                {
                    ReportIssuedContract c = (ReportIssuedContract)list[i];

                    // The sum is recomputed on every read, and an empty list gives 0.
                    result += c.benefit_amount;
                }

                return result;
            }
        }

        //============================================================
        //   Text
        //============================================================
        public String Text(int format)
        {
            // The agent part joins name and company number with " - ", adding the separator only
            // when both are present. For example, a name N and number "A17" give "N - A17", and an
            // empty name gives just "A17".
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
            // Office name, street lines and locale are joined with ", ", skipping any empty piece,
            // so no leading or doubled commas appear.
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

            // Each labelled part is added only if it is non-empty, with " - " between parts. With
            // only phone and e-mail set, the result is "Phone: x - E-Mail: y", and with nothing
            // set it is an empty string.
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
        public int Compare(ReportIssuedUser that)
		{
			// Compares the reversed names ignoring case; users with equal names tie at 0.
			return String.Compare(this.agent_name, that.agent_name, true);
		}

		//============================================================
		//   Append
		//============================================================
        public void Append(TableBasic t_person, TableBasic t_app,
            TableBasic t_contract, String r_path)
		{
            // The contract is built before it is inserted, so the plug-in calls in its constructor
            // run once for each appended contract.
            ReportIssuedContract c = new ReportIssuedContract(t_person, t_app,
                t_contract, r_path);

			int cs = this.list.Count;
			int i = 0;
			// A linear scan finds the first contract that sorts after the new one. Contracts with
			// equal keys keep their append order, because the new one goes after them.
			for (; i<cs; i++)
			{
				if (c.Compare((ReportIssuedContract)this.list[i]) < 0) break;
			}
			this.list.Insert(i, c);
		}
	}
}
