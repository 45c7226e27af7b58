/*
 * Groups the contract report by agent within one currency. ReportLapsedCurrency holds a
 * ReportLapsedUser for each distinct MyGuid of the user rows, and each user holds
 * ReportLapsedContract rows. Append never reads a currency, so the caller picks the
 * ReportLapsedCurrency a row belongs to. Each contract is built by running contract plug-ins over
 * a packet that starts with the application's form data and the contract row, and its report
 * values are read from that packet afterwards. Every list is kept sorted on insert, and counts and
 * benefit totals are recomputed on each read.
 */
using System;
using System.Collections;
using System.Globalization;

using Library;

namespace MelmeVex
{
    // -------------------------------------------------------------------
    public class ReportLapsedCurrency
    {
        //
        // Members
        //
        public string c_code;
        public string c_name;

        public NumberFormatInfo form_info;

        /// <summary>
        /// Holds users sorted by agent name, although users are told apart by guid.
        /// </summary>
        public ArrayList list;

        //
        // Methods
        //
        public ReportLapsedCurrency()
        {
            c_code = String.Empty;
            c_name = String.Empty;
            form_info = TextForm.CurrencyInfoCurrent;
            list = new ArrayList();
        }

        public ReportLapsedCurrency(string currency)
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
                int total = 0;
                int list_count = list.Count;
                for (int i = 0; i < list_count; ++i)
                {
                    ReportLapsedUser user = (ReportLapsedUser)list[i];
                    total += user.TotalCount;
                }
                return total;
            }
        }

        /// <summary>
        /// Adds up every user's total, which is in turn the sum of its contracts' benefit_amount.
        /// </summary>
        public decimal TotalBenefit
        {
            get
            {
                decimal total = (decimal)0;
                int list_count = list.Count;
                for (int i = 0; i < list_count; ++i)
                {
                    ReportLapsedUser user = (ReportLapsedUser)list[i];
                    total += user.TotalBenefit;
                }
                return total;
            }
        }

        public int Compare(ReportLapsedCurrency that)
        {
            return String.Compare(this.c_code, that.c_code, true);
        }

        /// <summary>
        /// Finds the user whose guid equals t_user.MyGuid case-insensitively. A user is built from
        /// t_user only when none matches, so later rows with the same guid add contracts without
        /// changing the stored agent or agency fields.
        /// </summary>
        public void Append(TableBasic t_user,
            TableBasic t_person, TableBasic t_app,
            TableBasic t_contract, string r_path)
        {
            string user_guid = t_user.MyGuid;

            bool found = false;
            int list_count = list.Count;
            for (int i = 0; i < list_count; ++i)
            {
                ReportLapsedUser user = (ReportLapsedUser)list[i];
                if (String.Compare(user_guid, user.guid, true) == 0)
                {
                    user.Append(
                        t_person, t_app, t_contract, r_path);
                    found = true;
                    break;
                }
            }
            if (!found)
            {
                ReportLapsedUser new_user = new ReportLapsedUser(t_user);
                new_user.Append(
                    t_person, t_app, t_contract, r_path);
                // Inserts by agent name before the first user that sorts after it, so two guids
                // with the same agent name stay in arrival order.
                int index = 0;
                for (; index < list_count; ++index)
                {
                    if (new_user.Compare((ReportLapsedUser)list[index]) < 0)
                    {
                        break;
                    }
                }
                list.Insert(index, new_user);
            }
        }
    }

    // -------------------------------------------------------------------
    public class ReportLapsedUser
    {
        //
        // Members
        //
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

        /// <summary>
        /// Holds contracts sorted by product index and then policy identity.
        /// </summary>
        public ArrayList list;

        //
        // Methods
        //
        public ReportLapsedUser()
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

        public ReportLapsedUser(TableBasic t_user)
        {
            guid = t_user.MyGuid;
            agent_number = t_user["CompanyNumber"].GetString();
            string agent_first = t_user["NameFirst"].GetString();
            string agent_middle = t_user["NameMiddle"].GetString();
            string agent_last = t_user["NameLast"].GetString();
            agent_name = PersonName.NameFullReverse(
                agent_first, agent_middle, agent_last);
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
        /// Sums benefit_amount over the user's contracts, giving 0 when there are none.
        /// </summary>
        public decimal TotalBenefit
        {
            get
            {
                decimal total = (decimal)0;
                int list_count = list.Count;
                for (int i = 0; i < list_count; ++i)
                {
                    ReportLapsedContract contract =
                        (ReportLapsedContract)list[i];
                    total += contract.benefit_amount;
                }
                return total;
            }
        }

        /// <summary>
        /// Joins the non-empty parts "Agent: ", "Address: ", "Phone: " and "E-Mail: " in that order
        /// with " - ". For example, name "N", number "9" and phone "555" with nothing else give
        /// "Agent: N - 9 - Phone: 555".
        /// </summary>
        public string Text(int format)
        {
            string agent_text = this.agent_name;
            if (agent_number.Length > 0)
            {
                if (agent_text.Length > 0)
                {
                    agent_text += " - ";
                }
                agent_text += agent_number;
            }

            // Builds the address from the agency name, the assembled street and the assembled
            // locale, joined by ", " and skipping any empty part.
            string agency_text = this.agency_name;
            string agency_street = AddressMultiline.Assemble(this.agency_line_1, this.agency_line_2);
            string agency_locale = AddressLocale.Assemble(this.agency_city, this.agency_state, this.agency_country, this.agency_zip);
            if (agency_street.Length > 0)
            {
                if (agency_text.Length > 0)
                {
                    agency_text += ", ";
                }
                agency_text += agency_street;
            }
            if (agency_locale.Length > 0)
            {
                if (agency_text.Length > 0)
                {
                    agency_text += ", ";
                }
                agency_text += agency_locale;
            }

            string phone = agency_phone;
            string email = agency_email;

            // The text starts empty, so the first part added gets no leading separator.
            string text = String.Empty;
            if (agent_text.Length > 0)
            {
                if (text.Length > 0)
                {
                    text += " - ";
                }
                text += "Agent: " + agent_text;
            }
            if (agency_text.Length > 0)
            {
                if (text.Length > 0)
                {
                    text += " - ";
                }
                text += "Address: " + agency_text;
            }
            if (phone.Length > 0)
            {
                if (text.Length > 0)
                {
                    text += " - ";
                }
                text += "Phone: " + phone;
            }
            if (email.Length > 0)
            {
                if (text.Length > 0)
                {
                    text += " - ";
                }
                text += "E-Mail: " + email;
            }

            return text;
        }

        /// <summary>
        /// Compares agent names case-insensitively and nothing else, so the guid never affects the
        /// order.
        /// </summary>
        public int Compare(ReportLapsedUser that)
        {
            return String.Compare(this.agent_name, that.agent_name, true);
        }

        /// <summary>
        /// Builds the contract from the rows and inserts it before the first contract that sorts
        /// after it, so contracts with equal keys stay in arrival order.
        /// </summary>
        public void Append(
            TableBasic t_person, TableBasic t_app,
            TableBasic t_contract, string r_path)
        {
            ReportLapsedContract contract = new ReportLapsedContract(
                    t_person, t_app, t_contract, r_path);
            int list_count = list.Count;
            int i = 0;
            for (; i < list_count; ++i)
            {
                if (contract.Compare((ReportLapsedContract)list[i]) < 0)
                {
                    break;
                }
            }
            list.Insert(i, contract);
        }
    }

    // -------------------------------------------------------------------
    public class ReportLapsedContract
    {
        //
        // Members
        //
        public string client_name;

        public int client_sex;
        public DateTime client_dob;

        public string the_type;
        public long policy_identity;
        public string policy_number;

        public DateTime date_closed;
        public DateTime date_dead;

        public string product_index;
        public string product_name;
        public decimal benefit_amount;
        public int premium_mode;
        public decimal premium_amount;

        //
        // Methods
        //
        public ReportLapsedContract()
        {
            client_name = String.Empty;
            client_sex = 0;
            client_dob = new DateTime(0);
            the_type = String.Empty;
            policy_identity = 0;
            policy_number = String.Empty;
            date_closed = new DateTime(0);
            date_dead = new DateTime(0);
            product_index = String.Empty;
            product_name = String.Empty;
            benefit_amount = (decimal)0;
            premium_mode = 0;
            premium_amount = (decimal)0;
        }

        /// <summary>
        /// The order of steps matters here. p_buffer gets the form data and the contract row, the
        /// "ReportInfoCurrent" and "CanReinstate" plug-ins run over it, and only then are the
        /// report fields read. The third plug-in call then runs before the PayFee entry is read and
        /// used to recompute premium_amount.
        /// </summary>
        public ReportLapsedContract(
            TableBasic t_person, TableBasic t_app,
            TableBasic t_contract, string r_path)
        {
            // Each plug-in call uses the contract's Type value together with r_path.
            string type = t_contract["Type"].GetString();
            Packet p_buffer = new Packet();
            p_buffer["FormData"] = t_app["FormData"].GetString();
            TableContract.Pull(p_buffer, t_contract);

            // --- invoke plug-in
            ContractPlugIn.Invoke(r_path,
                type, p_buffer, "ReportInfoCurrent");

            // --- invoke plug-in
            ContractPlugIn.Invoke(r_path,
                type, p_buffer, "CanReinstate");

            // Every Report* value and DateReinstate read below must be in p_buffer after the first
            // two plug-in calls.
            this.the_type = type;
            this.client_name = p_buffer.GetString("ReportClientName");
            this.client_sex = p_buffer.GetInt32("ReportClientSex");
            this.client_dob = p_buffer.GetDateTime("ReportClientDOB");
            this.policy_identity = t_contract["PolicyIdentity"].GetInt64();
            this.policy_number = t_contract["PolicyNumber"].GetString();
            this.date_closed = t_contract["DateClosed"].GetDateTime();
            // .Date drops the time of day, so only the calendar day is stored.
            this.date_dead = p_buffer.GetDateTime("DateReinstate").Date;
            this.product_index = t_contract["ProductIndex"].GetString();
            this.product_name = t_contract["ProductName"].GetString();
            this.benefit_amount = p_buffer.GetDecimal("ReportBenefitAmount");
            this.premium_mode = p_buffer.GetInt32("ReportPremiumMode");
            this.premium_amount = p_buffer.GetDecimal("ReportPremiumAmount");

            // --- invoke plug-in
            ContractPlugIn.Invoke(r_path,
                type, p_buffer, "GetPayFee Agent");

            // This reads whatever the "GetPayFee Agent" call left under "PayFee"; the cast needs
            // it to be a DataNetCommon.PayFee instance.
            DataNetCommon.PayFee pay_fee =
                (DataNetCommon.PayFee)p_buffer["PayFee"];

            decimal resi = (decimal)0;
            decimal resp = (decimal)0;
            decimal rgross = this.premium_amount;

            // The premium just read goes in as rgross, and CalcGross fills resi and resp by
            // reference. resi replaces premium_amount, and resp is not stored.
            pay_fee.CalcGross(ref resi, ref resp, rgross);

            this.premium_amount = resi;
        }

        /// <summary>
        /// Orders by product index (case-insensitive) and then by the sign of the policy identity
        /// difference.
        /// </summary>
        public int Compare(ReportLapsedContract that)
        {
            int cmp = String.Compare(
                this.product_index, that.product_index, true);
            if (cmp == 0)
            {
                cmp = Math.Sign(this.policy_identity - that.policy_identity);
            }
            return cmp;
        }
    }
}
