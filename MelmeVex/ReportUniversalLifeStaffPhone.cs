/*
 * Builds an in-memory report of universal life contracts grouped by currency, then by agent, then
 * by contract, and totals each group's activity over a date window. ReportFlexiCashResult.Append
 * sends each contract to a ReportFlexiCashCurrency bucket keyed by the contract's CurrencyCode.
 * Within the universal-life classes, ReportUniversalLifeCurrency.Append finds or creates an agent
 * bucket keyed by the user row's guid, and ReportUniversalLifeUser.Append builds a
 * ReportUniversalLifeContract. That contract's constructor does all the reading: it files
 * automatic credit transactions, replays stored statement lists, and can run a contract plug-in to
 * produce a statement for the unbilled stretch. Each level keeps its list sorted as items are
 * inserted, and every total is recomputed on each read by summing the level below, so nothing is
 * cached.
 */
using System;
using System.Xml;
using System.Text;
using System.Collections;
using System.Globalization;
using System.Windows.Forms;
using Library;

namespace MelmeVex
{
    /// <summary>
    /// One currency bucket of the report, holding agents whose contracts share a currency code; its
    /// totals are sums over those agents.
    /// </summary>
    public class ReportUniversalLifeCurrency
    {
        /// <summary>
        /// Currency code this bucket is keyed by; compared without regard to case.
        /// </summary>
        public string c_code;
        public string c_name;
        /// <summary>
        /// Number formatting for this currency, looked up once when the bucket is created.
        /// </summary>
        public NumberFormatInfo form_info;
        /// <summary>
        /// Holds ReportUniversalLifeUser entries only (every getter casts to that type), kept
        /// ordered by agent name by Append.
        /// </summary>
        public ArrayList list;

        public ReportUniversalLifeCurrency()
        {
            c_code = String.Empty;
            c_name = String.Empty;
            // With no code given, the bucket falls back to the current currency formatting and
            // empty code and name.
            form_info = TextForm.CurrencyInfoCurrent;
            list = new ArrayList();
        }

        public ReportUniversalLifeCurrency(string currency)
        {
            c_code = currency;
            // Name and number format are both derived from the code, so a bucket built this way
            // needs no further setup before use.
            c_name = TextForm.GetCurrencyName(currency);
            form_info = TextForm.GetCurrencyInfo(currency);
            list = new ArrayList();
        }

        /// <summary>
        /// Number of agents in the bucket, not number of contracts.
        /// </summary>
        public int Count
        {
            get
            {
                return list.Count;
            }//End of get
        }//End of Count

        /// <summary>
        /// Sums each agent's universal debit count; an empty bucket yields 0.
        /// </summary>
        public int UniversalDebitCount
        {
            get
            {
                int u = 0;
                // The loop bound i is read from list.Count once, before the loop starts.
                for(int i=list.Count, j=0;j<i;j++)
                {
                    ReportUniversalLifeUser agent =  (ReportUniversalLifeUser)list[j];
                    u += agent.UniversalDebitCount;
                }//Next j
                return u;
            }//End of get
        }//End of UniversalDebitCount

        /// <summary>
        /// Sums each agent's universal debit amount, which is itself a sum over that agent's
        /// contracts.
        /// </summary>
        public decimal UniversalDebitAmount
        {
            get
            {
                decimal u = 0.00M;
                for(int i=list.Count, j=0;j<i;j++)
                {
                    ReportUniversalLifeUser agent =  (ReportUniversalLifeUser)list[j];
                    u += agent.UniversalDebitAmount;
                }//Next j
                return u;
            }//End of get
        }//End of UniversalDebitAmount

        /// <summary>
        /// Sums each agent's count of universal credit transactions.
        /// </summary>
        public int UniversalCreditCount
        {
            get
            {
                int u = 0;
                for(int i=list.Count, j=0;j<i;j++)
                {
                    ReportUniversalLifeUser agent =  (ReportUniversalLifeUser)list[j];
                    u += agent.UniversalCreditCount;
                }//Next j
                return u;
            }//End of get
        }//End of UniversalCreditCount

        /// <summary>
        /// Sums each agent's universal credit amount.
        /// </summary>
        public decimal UniversalCreditAmount
        {
            get
            {
                decimal u = 0.00M;
                for(int i=list.Count, j=0;j<i;j++)
                {
                    ReportUniversalLifeUser agent =  (ReportUniversalLifeUser)list[j];
                    u += agent.UniversalCreditAmount;
                }//Next j
                return u;
            }//End of get
        }//End of UniversalCreditAmount

        /// <summary>
        /// Sums the loan-account debit counts of every agent.
        /// </summary>
        public int LoanDebitCount
        {
            get
            {
                int u = 0;
                for(int i=list.Count, j=0;j<i;j++)
                {
                    ReportUniversalLifeUser agent =  (ReportUniversalLifeUser)list[j];
                    u += agent.LoanDebitCount;
                }//Next j
                return u;
            }//End of get
        }//End of LoanDebitCount

        /// <summary>
        /// Sums the loan-account debit amounts of every agent.
        /// </summary>
        public decimal LoanDebitAmount
        {
            get
            {
                decimal u = 0.00M;
                for(int i=list.Count, j=0;j<i;j++)
                {
                    ReportUniversalLifeUser agent =  (ReportUniversalLifeUser)list[j];
                    u += agent.LoanDebitAmount;
                }//Next j
                return u;
            }//End of get
        }//End of LoanDebitAmount

        /// <summary>
        /// Sums the loan-account credit counts of every agent.
        /// </summary>
        public int LoanCreditCount
        {
            get
            {
                int u = 0;
                for(int i=list.Count, j=0;j<i;j++)
                {
                    ReportUniversalLifeUser agent =  (ReportUniversalLifeUser)list[j];
                    u += agent.LoanCreditCount;
                }//Next j
                return u;
            }//End of get
        }//End of LoanCreditCount

        /// <summary>
        /// Sums the loan-account credit amounts of every agent.
        /// </summary>
        public decimal LoanCreditAmount
        {
            get
            {
                decimal u = 0.00M;
                for(int i=list.Count, j=0;j<i;j++)
                {
                    ReportUniversalLifeUser agent =  (ReportUniversalLifeUser)list[j];
                    u += agent.LoanCreditAmount;
                }//Next j
                return u;
            }//End of get
        }//End of LoanCreditAmount

        /// <summary>
        /// Total transaction count across all agents, covering universal and loan, debits and
        /// credits.
        /// </summary>
        public int TotalCount
        {
            get
            {
                int u = 0;
                for(int i=list.Count, j=0;j<i;j++)
                {
                    ReportUniversalLifeUser agent =  (ReportUniversalLifeUser)list[j];
                    u += agent.TotalCount;
                }//Next j
                return u;
            }//End of get
        }//End of TotalCount

        /// <summary>
        /// Net transaction amount across all agents; debits and credits are added together, not
        /// subtracted.
        /// </summary>
        public decimal TotalAmount
        {
            get
            {
                decimal u = 0.00M;
                for(int i=list.Count, j=0;j<i;j++)
                {
                    ReportUniversalLifeUser agent =  (ReportUniversalLifeUser)list[j];
                    u += agent.TotalAmount;
                }//Next j
                return u;
            }//End of get
        }//End of TotalAmount

        /// <summary>
        /// Sums the fee that Accumulate built up on each contract, via each agent's TotalFee.
        /// </summary>
        public decimal TotalFee
        {
            get
            {
                decimal f = 0.00M;
                for(int i=list.Count, j=0;j<i;j++)
                {
                    ReportUniversalLifeUser agent =  (ReportUniversalLifeUser)list[j];
                    f += agent.TotalFee;
                }//Next j
                return f;
            }//End of get
        }//End of TotalFee

        /// <summary>
        /// Sums the tax from both the universal and loan parts of every agent's statements.
        /// </summary>
        public decimal TotalTax
        {
            get
            {
                decimal t = 0.00M;
                for(int i=list.Count, j=0;j<i;j++)
                {
                    ReportUniversalLifeUser agent =  (ReportUniversalLifeUser)list[j];
                    t += agent.TotalTax;
                }//Next j
                return t;
            }//End of get
        }//End of TotalTax

        /// <summary>
        /// Sums stamp charges, which come only from the universal part of the statements.
        /// </summary>
        public decimal TotalStamps
        {
            get
            {
                decimal s = 0.00M;
                for(int i=list.Count, j=0;j<i;j++)
                {
                    ReportUniversalLifeUser agent =  (ReportUniversalLifeUser)list[j];
                    s += agent.TotalStamps;
                }//Next j
                return s;
            }//End of get
        }//End of TotalStamps

        /// <summary>
        /// Sums each agent's penalty total; contracts start it at zero and Accumulate does not add
        /// to it.
        /// </summary>
        public decimal TotalPenalty
        {
            get
            {
                decimal p = 0.00M;
                for(int i=list.Count, j=0;j<i;j++)
                {
                    ReportUniversalLifeUser agent =  (ReportUniversalLifeUser)list[j];
                    p += agent.TotalPenalty;
                }//Next j
                return p;
            }//End of get
        }//End of TotalPenalty

        /// <summary>
        /// Sums each agent's premium, taken from the statements' MNet figures.
        /// </summary>
        public decimal TotalPremium
        {
            get
            {
                decimal p = 0.00M;
                for(int i=list.Count, j=0;j<i;j++)
                {
                    ReportUniversalLifeUser agent =  (ReportUniversalLifeUser)list[j];
                    p += agent.TotalPremium;
                }//Next j
                return p;
            }//End of get
        }//End of TotalPremium

        /// <summary>
        /// Sums each agent's universal interest; note that Accumulate subtracts IAmount into this
        /// field.
        /// </summary>
        public decimal TotalInterestUniversal
        {
            get
            {
                decimal i_universal = 0.00M;
                for(int i=list.Count, j=0;j<i;j++)
                {
                    ReportUniversalLifeUser agent =  (ReportUniversalLifeUser)list[j];
                    i_universal += agent.TotalInterestUniversal;
                }//Next j
                return i_universal;
            }//End of get
        }//End of TotalInterestUniversal

        /// <summary>
        /// Sums each agent's loan interest, which Accumulate adds from the loan part of each
        /// statement day.
        /// </summary>
        public decimal TotalInterestLoan
        {
            get
            {
                decimal i_loan = 0.00M;
                for(int i=list.Count, j=0;j<i;j++)
                {
                    ReportUniversalLifeUser agent =  (ReportUniversalLifeUser)list[j];
                    i_loan += agent.TotalInterestLoan;
                }//Next j
                return i_loan;
            }//End of get
        }//End of TotalInterestLoan

        /// <summary>
        /// Orders buckets by currency code without regard to case; the result is negative, zero or
        /// positive like String.Compare.
        /// </summary>
        public int Compare(ReportUniversalLifeCurrency that)
        {
            return String.Compare(c_code, that.c_code, true);
        }//End of Compare

        /// <summary>
        /// Adds one contract under the agent whose guid matches t_user; a new agent bucket is
        /// created only when no match exists.
        /// </summary>
        public void Append(UtilityStore store, RateBook r_book, TableBasic t_user, TableBasic t_person, TableBasic t_ill, TableBasic t_app, TableBasic t_contract, BasicTreeData my_data, string r_path, DateTime d_from, DateTime d_thru, DateTime d_to, int format)
        {
            // Agents are matched by guid, compared without regard to case, not by name; two agents
            // with the same name stay separate.
            string g = t_user.MyGuid;
            bool found = false;

            // n is taken before any insert, so both loops see only the agents that existed when
            // the call began.
            int n = list.Count;
            for (int i = 0; i < n; i++)
            {
                ReportUniversalLifeUser b = (ReportUniversalLifeUser)list[i];
                if (String.Compare(g, b.guid, true) == 0)
                {
                    // The first matching agent receives the contract and the search stops.
                    b.Append(store, r_book, t_user, t_person, t_ill, t_app, t_contract, my_data, r_path, d_from, d_thru, d_to, format);
                    found = true;
                    break;
                }//End if
            }//Next i

            if (!found)
            {
                ReportUniversalLifeUser u = new ReportUniversalLifeUser(t_user);
                // The new agent gets its contract before being placed, so it is never in the list
                // empty.
                u.Append(store, r_book, t_user, t_person, t_ill, t_app, t_contract, my_data, r_path, d_from, d_thru, d_to, format);
                int i = 0;
                for (; i < n; i++)
                {
                    ReportUniversalLifeUser b = (ReportUniversalLifeUser)list[i];
                    // Finds the first agent whose name sorts after the new one, e.g. names "B" and
                    // "D" with new "C" gives i = 1; equal names stop later, so ties keep arrival
                    // order.
                    if (u.Compare(b) < 0)
                    {
                        break;
                    }//End if
                }//Next i
                // If no agent sorts after, i equals n and the new agent goes at the end.
                list.Insert(i, u);
            }//End if
        }//End of Append
    }//End of ReportUniversalLifeCurrency

    /// <summary>
    /// One agent's slice of a currency bucket, with contact details from the user row and a list of
    /// that agent's contracts.
    /// </summary>
    public class ReportUniversalLifeUser
    {
        /// <summary>
        /// Key used by ReportUniversalLifeCurrency.Append to find this agent again.
        /// </summary>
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
        /// Holds ReportUniversalLifeContract entries ordered by product index, then policy
        /// identity.
        /// </summary>
        public ArrayList list;

        public ReportUniversalLifeUser()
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

        /// <summary>
        /// Copies identity and office fields from the user row; all fields are read as strings, so
        /// later Text calls can test Length directly.
        /// </summary>
        public ReportUniversalLifeUser(TableBasic t_user)
        {
            guid = t_user.MyGuid;
            agent_number = t_user["CompanyNumber"].GetString();
            string name_first = t_user["NameFirst"].GetString();
            string name_middle = t_user["NameMiddle"].GetString();
            string name_last = t_user["NameLast"].GetString();
            // Stores the name in the reversed form that PersonName.NameFullReverse builds, and
            // Compare orders agents by that form.
            agent_name = PersonName.NameFullReverse(name_first, name_middle, name_last);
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
        }//End of constructor

        /// <summary>
        /// Counts debit entries in each contract's universal account list.
        /// </summary>
        public int UniversalDebitCount
        {
            get
            {
                int u = 0;
                for(int i=list.Count, j=0;j<i;j++)
                {
                    ReportUniversalLifeContract contract =  (ReportUniversalLifeContract)list[j];
                    u += contract.universal.DebitCount;
                }//Next j
                return u;
            }//End of get
        }//End of UniversalDebitCount

        /// <summary>
        /// Adds the amounts in each contract's universal debit list; entries there were filed with
        /// amounts of zero or below.
        /// </summary>
        public decimal UniversalDebitAmount
        {
            get
            {
                decimal u = 0.00M;
                for(int i=list.Count, j=0;j<i;j++)
                {
                    ReportUniversalLifeContract contract =  (ReportUniversalLifeContract)list[j];
                    u += contract.universal.DebitAmount;
                }//Next j
                return u;
            }//End of get
        }//End of UniversalDebitAmount

        /// <summary>
        /// Counts entries in each contract's universal credit list.
        /// </summary>
        public int UniversalCreditCount
        {
            get
            {
                int u = 0;
                for(int i=list.Count, j=0;j<i;j++)
                {
                    ReportUniversalLifeContract contract =  (ReportUniversalLifeContract)list[j];
                    u += contract.universal.CreditCount;
                }//Next j
                return u;
            }//End of get
        }//End of UniversalCreditCount

        /// <summary>
        /// Adds the positive amounts filed in each contract's universal credit list.
        /// </summary>
        public decimal UniversalCreditAmount
        {
            get
            {
                decimal u = 0.00M;
                for(int i=list.Count, j=0;j<i;j++)
                {
                    ReportUniversalLifeContract contract =  (ReportUniversalLifeContract)list[j];
                    u += contract.universal.CreditAmount;
                }//Next j
                return u;
            }//End of get
        }//End of UniversalCreditAmount

        /// <summary>
        /// Counts entries in each contract's loan debit list.
        /// </summary>
        public int LoanDebitCount
        {
            get
            {
                int u = 0;
                for(int i=list.Count, j=0;j<i;j++)
                {
                    ReportUniversalLifeContract contract =  (ReportUniversalLifeContract)list[j];
                    u += contract.loan.DebitCount;
                }//Next j
                return u;
            }//End of get
        }//End of LoanDebitCount

        /// <summary>
        /// Adds the amounts in each contract's loan debit list.
        /// </summary>
        public decimal LoanDebitAmount
        {
            get
            {
                decimal u = 0.00M;
                for(int i=list.Count, j=0;j<i;j++)
                {
                    ReportUniversalLifeContract contract =  (ReportUniversalLifeContract)list[j];
                    u += contract.loan.DebitAmount;
                }//Next j
                return u;
            }//End of get
        }//End of LoanDebitAmount

        /// <summary>
        /// Counts entries in each contract's loan credit list.
        /// </summary>
        public int LoanCreditCount
        {
            get
            {
                int u = 0;
                for(int i=list.Count, j=0;j<i;j++)
                {
                    ReportUniversalLifeContract contract =  (ReportUniversalLifeContract)list[j];
                    u += contract.loan.CreditCount;
                }//Next j
                return u;
            }//End of get
        }//End of LoanCreditCount

        /// <summary>
        /// Adds the amounts in each contract's loan credit list.
        /// </summary>
        public decimal LoanCreditAmount
        {
            get
            {
                decimal u = 0.00M;
                for(int i=list.Count, j=0;j<i;j++)
                {
                    ReportUniversalLifeContract contract =  (ReportUniversalLifeContract)list[j];
                    u += contract.loan.CreditAmount;
                }//Next j
                return u;
            }//End of get
        }//End of LoanCreditAmount

        /// <summary>
        /// Each contract's TotalCount already joins its universal and loan counts, so this is every
        /// filed transaction for the agent.
        /// </summary>
        public int TotalCount
        {
            get
            {
                int t = 0;
                for(int i=list.Count, j=0;j<i;j++)
                {
                    ReportUniversalLifeContract contract =  (ReportUniversalLifeContract)list[j];
                    t += contract.TotalCount;
                }//Next j
                return t;
            }//End of get
        }//End of TotalCount

        /// <summary>
        /// Net amount for the agent; since debit entries are zero or negative, credits of 50 and a
        /// debit of -20 give 30.
        /// </summary>
        public decimal TotalAmount
        {
            get
            {
                decimal t = 0.00M;
                for(int i=list.Count, j=0;j<i;j++)
                {
                    ReportUniversalLifeContract contract =  (ReportUniversalLifeContract)list[j];
                    t += contract.TotalAmount;
                }//Next j
                return t;
            }//End of get
        }//End of TotalAmount

        /// <summary>
        /// Adds each contract's fee field, which holds only what Accumulate added.
        /// </summary>
        public decimal TotalFee
        {
            get
            {
                decimal f = 0.00M;
                for(int i=list.Count, j=0;j<i;j++)
                {
                    ReportUniversalLifeContract contract =  (ReportUniversalLifeContract)list[j];
                    f += contract.fee;
                }//Next j
                return f;
            }//End of get
        }//End of TotalFee

        /// <summary>
        /// Adds each contract's tax field.
        /// </summary>
        public decimal TotalTax
        {
            get
            {
                decimal t = 0.00M;
                for(int i=list.Count, j=0;j<i;j++)
                {
                    ReportUniversalLifeContract contract =  (ReportUniversalLifeContract)list[j];
                    t += contract.tax;
                }//Next j
                return t;
            }//End of get
        }//End of TotalTax

        /// <summary>
        /// Adds each contract's stamps field.
        /// </summary>
        public decimal TotalStamps
        {
            get
            {
                decimal s = 0.00M;
                for(int i=list.Count, j=0;j<i;j++)
                {
                    ReportUniversalLifeContract contract =  (ReportUniversalLifeContract)list[j];
                    s += contract.stamps;
                }//Next j
                return s;
            }//End of get
        }//End of TotalStamps

        /// <summary>
        /// Adds each contract's penalty field.
        /// </summary>
        public decimal TotalPenalty
        {
            get
            {
                decimal p = 0.00M;
                for(int i=list.Count, j=0;j<i;j++)
                {
                    ReportUniversalLifeContract contract =  (ReportUniversalLifeContract)list[j];
                    p += contract.penalty;
                }//Next j
                return p;
            }//End of get
        }//End of TotalPenalty

        /// <summary>
        /// Adds each contract's premium field.
        /// </summary>
        public decimal TotalPremium
        {
            get
            {
                decimal p = 0.00M;
                for(int i=list.Count, j=0;j<i;j++)
                {
                    ReportUniversalLifeContract contract =  (ReportUniversalLifeContract)list[j];
                    p += contract.premium;
                }//Next j
                return p;
            }//End of get
        }//End of TotalPremium

        /// <summary>
        /// Adds each contract's i_universal field.
        /// </summary>
        public decimal TotalInterestUniversal
        {
            get
            {
                decimal i_universal = 0.00M;
                for(int i=list.Count, j=0;j<i;j++)
                {
                    ReportUniversalLifeContract contract =  (ReportUniversalLifeContract)list[j];
                    i_universal += contract.i_universal;
                }//Next j
                return i_universal;
            }//End of get
        }//End of TotalInterestUniversal

        /// <summary>
        /// Adds each contract's i_loan field.
        /// </summary>
        public decimal TotalInterestLoan
        {
            get
            {
                decimal i_loan = 0.00M;
                for(int i=list.Count, j=0;j<i;j++)
                {
                    ReportUniversalLifeContract contract =  (ReportUniversalLifeContract)list[j];
                    i_loan += contract.i_loan;
                }//Next j
                return i_loan;
            }//End of get
        }//End of TotalInterestLoan

        /// <summary>
        /// Builds a one-line heading for the agent; the format argument is accepted but does not
        /// change the output.
        /// </summary>
        public string Text(int format)
        {
            string wholename = agent_name;
            // The number is appended after the name, with " - " only when a name is present; name
            // empty and number "123" gives "123".
            if (agent_number.Length > 0)
            {
                if (wholename.Length > 0)
                {
                    wholename += " - ";
                }//End if
                wholename += agent_number;
            }//End if

            // Office name, street lines and locale are joined with ", ", skipping empty parts so
            // no leading or doubled commas appear.
            string address = agency_name;
            string street = AddressMultiline.Assemble(agency_line_1, agency_line_2);
            string place = AddressLocale.Assemble(agency_city, agency_state, agency_country, agency_zip);
            if (street.Length > 0)
            {
                if (address.Length > 0)
                {
                    address += ", ";
                }//End if
                address += street;
            }//End if
            if (place.Length > 0)
            {
                if (address.Length > 0)
                {
                    address += ", ";
                }//End if
                address += place;
            }//End if
            string phone = agency_phone;
            string e = agency_email;

            // Each labeled part is added only when non-empty and is preceded by " - " only if
            // something came before it; with only a phone set the result is "Phone: " plus the
            // number.
            string sb = String.Empty;
            if (wholename.Length > 0)
            {
                if (sb.Length > 0)
                {
                    sb += " - ";
                }//End if
                sb += "Agent: " + wholename;
            }//End if
            if (address.Length > 0)
            {
                if (sb.Length > 0)
                {
                    sb += " - ";
                }//End if
                sb += "Address: " + address;
            }//End if
            if (phone.Length > 0)
            {
                if (sb.Length > 0)
                {
                    sb += " - ";
                }//End if
                sb += "Phone: " + phone;
            }//End if
            if (e.Length > 0)
            {
                if (sb.Length > 0)
                {
                    sb += " - ";
                }//End if
                sb += "E-Mail: " + e;
            }//End if
            // Returns an empty string when every field is empty.
            return sb;
        }//End of Text

        /// <summary>
        /// Orders agents by reversed full name without regard to case; guid plays no part in
        /// ordering.
        /// </summary>
        public int Compare(ReportUniversalLifeUser that)
        {
            return String.Compare(agent_name, that.agent_name, true);
        }//End of Compare

        /// <summary>
        /// Every call adds a new contract entry; there is no check for a policy already in the
        /// list.
        /// </summary>
        public void Append(UtilityStore store, RateBook r_book, TableBasic t_user, TableBasic t_person, TableBasic t_ill, TableBasic t_app, TableBasic t_contract, BasicTreeData my_data, string r_path, DateTime d_from, DateTime d_thru, DateTime d_to, int format)
        {
            // The constructor does all the reading and totaling, so the contract is complete
            // before it is placed.
            ReportUniversalLifeContract c = new ReportUniversalLifeContract(store, r_book, t_user, t_person, t_ill, t_app, t_contract, my_data, r_path, d_from, d_thru, d_to, format);
            int n = list.Count;
            int i = 0;
            for (; i < n; i++)
            {
                ReportUniversalLifeContract b = (ReportUniversalLifeContract)list[i];
                // Inserts before the first contract that sorts after the new one, so equal keys
                // keep arrival order.
                if (c.Compare(b) < 0)
                {
                    break;
                }//End if
            }//Next i
            list.Insert(i, c);
        }//End of Append

    }//End of ReportUniversalLifeUser

    /// <summary>
    /// One policy's figures for the period: client details, filed transactions per account kind,
    /// and amounts added up from statement days.
    /// </summary>
    public class ReportUniversalLifeContract
    {
        public string client_name;
        /// <summary>
        /// Read as an integer from the person packet; its coding is not interpreted here.
        /// </summary>
        public int client_sex;
        /// <summary>
        /// DateTime(0L) in the empty constructor equals DateTime.MinValue.
        /// </summary>
        public DateTime client_dob;
        public string the_type;
        public string product_index;
        public string product_name;
        public long policy_identity;
        public string policy_number;
        /// <summary>
        /// Automatic credit transactions from Universal-type accounts, split by sign into credit
        /// and debit lists.
        /// </summary>
        public ReportUniversalLifeAccount universal;
        /// <summary>
        /// The same split for Loan-type accounts.
        /// </summary>
        public ReportUniversalLifeAccount loan;
        /// <summary>
        /// Fee, tax, stamps, premium and the two interest fields are filled only by Accumulate;
        /// penalty stays zero.
        /// </summary>
        public decimal fee;
        public decimal tax;
        public decimal stamps;
        public decimal penalty;
        public decimal premium;
        public decimal i_universal;
        public decimal i_loan;

        public ReportUniversalLifeContract()
        {
            client_name = String.Empty;
            client_sex = 0;
            client_dob = new DateTime(0L);
            the_type = String.Empty;
            product_index = String.Empty;
            product_name = String.Empty;
            policy_identity = 0L;
            policy_number = String.Empty;
            universal = new ReportUniversalLifeAccount();
            loan = new ReportUniversalLifeAccount();
            fee = 0.00M;
            tax = 0.00M;
            stamps = 0.00M;
            penalty = 0.00M;
            premium = 0.00M;
            i_universal = 0.00M;
            i_loan = 0.00M;
        }//End of constructor

        /// <summary>
        /// Works in three passes over my_data's child nodes: file transactions, replay stored
        /// statements, then possibly produce a new statement through a plug-in. The first two use
        /// only the tree; the third also needs the store, rate book and plug-in path.
        /// </summary>
        public ReportUniversalLifeContract(UtilityStore store, RateBook r_book, TableBasic t_user, TableBasic t_person, TableBasic t_ill, TableBasic t_app, TableBasic t_contract, BasicTreeData my_data, string r_path, DateTime d_from, DateTime d_thru, DateTime d_to, int format)
        {
            Packet e = new Packet();
            // Client details come from an embedded markup packet in the DataPerson column, parsed
            // with "Packet" as its root.
            e.MarkupIn(t_contract["DataPerson"].GetString(), "Packet");
            this.client_name = e.GetString("ClientNameReverse");
            this.client_sex = e.GetInt32("ClientSex");
            this.client_dob = e.GetDateTime("ClientDOB");
            this.the_type = t_contract["Type"].GetString();
            this.product_index = t_contract["ProductIndex"].GetString();
            this.product_name = t_contract["ProductName"].GetString();
            this.policy_identity = t_contract["PolicyIdentity"].GetInt64();
            this.policy_number = t_contract["PolicyNumber"].GetString();
            // All totals start at zero so that the later passes can add into them.
            this.universal = new ReportUniversalLifeAccount();
            this.loan = new ReportUniversalLifeAccount();
            this.fee = 0.00M;
            this.tax = 0.00M;
            this.stamps = 0.00M;
            this.penalty = 0.00M;
            this.premium = 0.00M;
            this.i_universal = 0.00M;
            this.i_loan = 0.00M;
            

            //Stumble for Transactions...
            for (int j = 0; j < my_data.my_child.Count; j++)
            {
                // Only direct children named Account (case-insensitive) are examined; other nodes
                // are skipped.
                BasicNodeData n = (BasicNodeData)my_data.my_child[j];
                if (String.Compare(n.my_table.MyName, "Account", true) == 0)
                {
                    ReportUniversalLifeAccount a = null;
                    // a stays null for Saving accounts and any unlisted type, so their
                    // transactions are not filed.
                    long type = n.my_table["Type"].GetInt64();
                    switch (type)
                    {
                        case (long)AccountType.Universal: a = universal; break;
                        case (long)AccountType.Saving: break;
                        case (long)AccountType.Loan: a = loan; break;
                    }//End switch
                    if (a != null)
                    {
                        for (int i = 0; i < n.my_child.Count; i++)
                        {
                            BasicNodeData t_node = (BasicNodeData)n.my_child[i];
                            if (String.Compare(t_node.my_table.MyName, "TransItem", true) == 0)
                            {
                                DateTime d_trans = t_node.my_table["DateCreated"].GetDateTime();
                                // The window is half-open: transactions on d_from count, those at
                                // d_to do not.
                                if (d_trans >= d_from && d_trans < d_to)
                                {
                                    long c = t_node.my_table["Class"].GetInt64();
                                    bool auto = t_node.my_table["IsAuto"].GetBoolean();
                                    decimal amount = t_node.my_table["Amount"].GetDecimal();
                                    // Only automatic transactions of the Credit class are filed;
                                    // non-automatic and other classes are ignored.
                                    if (c == (long)MyClass.Credit)
                                    {
                                        if (auto)
                                        {
                                            // A positive amount goes to credit, anything else,
                                            // including zero, to debit, e.g. 40 goes to credit and
                                            // -15 or 0 to debit.
                                            if (amount > 0.00M)
                                            {
                                                a.credit.Add(new ReportUniversalLifeTrans(t_node.my_table));
                                            }
                                            else
                                            {
                                                a.debit.Add(new ReportUniversalLifeTrans(t_node.my_table));
                                            }//End if
                                        }//End if
                                    }//End if
                                }//End if
                            }//End if
                        }//Next i
                    }//End if
                }//End if
            }//Next j

            //Getting Payments...
            DateTime d_paid = t_contract["DatePaidTo"].GetDateTime();
            // DatePaidTo and DateBillTo decide which days count toward premium and whether a new
            // statement is needed.
            DateTime d_bill = t_contract["DateBillTo"].GetDateTime();

            for (int j = 0; j < my_data.my_child.Count; j++)
            {
                BasicNodeData n = (BasicNodeData)my_data.my_child[j];
                if (String.Compare(n.my_table.MyName, "Account", true) == 0)
                {
                    long type = n.my_table["Type"].GetInt64();
                    // Stored statements are replayed only from Universal-type accounts.
                    if (type == (long)AccountType.Universal)
                    {
                        for (int i = 0; i < n.my_child.Count; i++)
                        {
                            BasicNodeData t_node = (BasicNodeData)n.my_child[i];
                            if (String.Compare(t_node.my_table.MyName, "TransItem", true) == 0)
                            {
                                long c = t_node.my_table["Class"].GetInt64();
                                bool auto = t_node.my_table["IsAuto"].GetBoolean();
                                long ac = t_node.my_table["AutoAction"].GetInt64();
                                if (c == (long)MyClass.Debit)
                                {
                                    // Only automatic debit transactions whose action is Statement
                                    // carry a statement list to replay.
                                    if (auto && ac == (long)ActionDebit.Statement)
                                    {
                                        string list = t_node.my_table["StatementList"].GetString();
                                        // No date check is made on the transaction; Accumulate
                                        // filters day by day inside the list.
                                        this.Accumulate(list, d_paid, d_from, d_thru, d_to);
                                    }//End if
                                }//End if
                            }//End if
                        }//Next i
                    }//End if
                }//End if
            }//Next j

            // The earned date is the earlier of d_to and the paid-to date, e.g. period end at day
            // 30 and paid to day 20 gives day 20.
            DateTime d_earned = d_to;
            if (d_earned > d_paid)
            {
                d_earned = d_paid;
            }//End if
            // A statement is produced only for the stretch from the bill-to date up to the earned
            // date; billed to day 10 with earned day 20 runs days 10 to 20, while billed to day 25
            // runs nothing.
            if (d_bill < d_earned)
            {
                // o collects everything the contract plug-in receives: system parameters, user,
                // client, illustration, application, contract, links, rate, dates, services and
                // accounts.
                Packet o = new Packet();
                string sys_doc_name = "SystemParams";
                // The SystemParams notes document is placed in o as its outer XML text.
                XmlDocument sys_doc = store.GetSysNotes(sys_doc_name);
                o[sys_doc_name] = sys_doc.OuterXml;
                TableUser.Pull(o, t_user, format);

                string table_name = "Client";
                // The person row is pulled under the table name "Client".
                TablePerson.Pull(o, t_person, table_name);

                Packet i_data = new Packet();
                TableIll.Pull(i_data, t_ill);
                // Illustration and application data go in as nested packets, not merged into o.
                o["DataIll"] = i_data;

                Packet a_data = new Packet();
                TableApp.Pull(a_data, t_app);
                o["DataApp"] = a_data;

                // Contract fields are pulled into o itself rather than into a nested packet.
                TableContract.Pull(o, t_contract);

                string the_table_name = t_contract.MyName;
                string the_guid = t_contract.MyGuid;
                Packet lob_in = new Packet();
                lob_in["TheTable"] = the_table_name;
                lob_in["TheGuid"] = the_guid;
                string the_dll_name = "UtilityGroup";
                string the_procedure_name = "GetMemberLinkList";
                // The UtilityGroup plug-in's GetMemberLinkList procedure is called with lob_in,
                // which carries the contract's table name and guid.
                UtilityPlugIn.Indirect(r_path, the_dll_name, the_procedure_name, String.Empty, store, lob_in);
                // The result is read back from lob_in as a file named LinkList, decoded as UTF-8,
                // then rewritten as markup into o.
                LinkList lob_list = new LinkList(new UTF8Encoding().GetString(lob_in.GetFile("LinkList")));
                o["LinkList"] = lob_list.MarkupOut();

                //Rate
                string product_index = t_contract["ProductIndex"].GetString();
                // The rate document for this contract's product index comes from the rate book.
                RateProduct rate = r_book.GetProduct(product_index);
                o["Rate"] = rate.DocumentOut();
    
                //Statement
                string the_type = o.GetString("Type");
                // DateStart and DateStop tell the statement run which stretch to cover: bill-to up
                // to the earned date.
                o["DateStart"] = d_bill;
                o["DateStop"] = d_earned;

                //Services
                int index = 0;
                for (int j = 0; j < my_data.my_child.Count; j++)
                {
                    BasicNodeData n = (BasicNodeData)my_data.my_child[j];
                    if (String.Compare(n.my_table.MyName, "ServiceForm", true) == 0)
                    {
                        o["TableService", index++] = n.my_table;
                    }//End if
                }//Next j
                    
                //Accounts...
                index = 0;
                for (int j = 0; j < my_data.my_child.Count; j++)
                {
                    BasicNodeData n = (BasicNodeData)my_data.my_child[j];
                    if (String.Compare(n.my_table.MyName, "Account", true) == 0)
                    {
                        Packet a_packet = new Packet();
                        // Each account gets its own packet holding the account row, its optional
                        // rate, its transactions and its guid.
                        TableAccount.Pull(a_packet, n.my_table);

		                //Rate
		                if (a_packet.GetBoolean("HasRate"))
		                {
			                RateAccount a_rate = new RateAccount(n.my_table);
			                a_rate.Read(store, n.my_table.MyName, n.my_table.MyGuid);
			                a_packet["Rate"] = a_rate.DocumentOut();
		                }//End if

                        // Transaction numbering restarts at 0 for each account.
                        int trans_index = 0;
                        for (int i = 0; i < n.my_child.Count; i++)
                        {
                            BasicNodeData t_node = (BasicNodeData)n.my_child[i];
                            if (String.Compare(t_node.my_table.MyName, "TransItem", true) == 0)
                            {
                                a_packet["TableTrans", trans_index++] = t_node.my_table;
                            }//End if
                        }//Next i
                        a_packet["MyGuid"] = n.my_table.MyGuid;
                        o["DataAccount", index++] = a_packet;
                    }//End if
                }//Next j

                // Runs the contract's plug-in for the Statement action on o; the new statement
                // list is then read back from o.
                ContractPlugIn.Invoke(r_path, the_type, o, "Statement");
                string stmt = o.GetString("StatementList");
                // The new statement is added with the same day filtering as the stored ones.
                this.Accumulate(stmt, d_paid, d_from, d_thru, d_to);
            }//End if
        }//End of constructor

        /// <summary>
        /// Filed transaction count for this contract across both account kinds.
        /// </summary>
        public int TotalCount
        {
            get
            {
                int t = 0;
                t += universal.TotalCount;
                t += loan.TotalCount;
                return t;
            }//End of get
        }//End of TotalCount

        /// <summary>
        /// Net filed amount; debit entries are zero or negative, so they reduce the total.
        /// </summary>
        public decimal TotalAmount
        {
            get
            {
                decimal t = 0.00M;
                t += universal.TotalAmount;
                t += loan.TotalAmount;
                return t;
            }//End of get
        }//End of TotalAmount

        /// <summary>
        /// Orders by product index without regard to case, then by policy identity.
        /// </summary>
        public int Compare(ReportUniversalLifeContract that)
        {
            int result = String.Compare(product_index, that.product_index, true);
            if (result == 0)
            {
                // Math.Sign reduces the difference to -1, 0 or 1, e.g. identities 7 and 12 give
                // -1.
                result = Math.Sign(policy_identity - that.policy_identity);
            }//End if
            return result;
        }//End of Compare

        /// <summary>
        /// Adds one statement list's days into the contract's totals; an empty string adds nothing.
        /// </summary>
        private void Accumulate(string t, DateTime d_paid, DateTime d_from, DateTime d_thru, DateTime d_to)
        {
            if (t.Length > 0)
            {
                StatementList track = new StatementList(t);
                // Each statement day is visited by index and kept only when its date is in the
                // half-open window [d_from, d_to).
                int dayCount = track.GetDays();
                for (int i = 0; i < dayCount; i++)
                {
                    DateTime d = track.GetDate(i);
                    if (d >= d_from && d < d_to)
                    {
                        // Universal charges count only for days before the paid-to date.
                        if (d < d_paid)
                        {
                            decimal a_premium_gross = track.GetDecimal(AccountType.Universal, i, "PGross", ListAggregate.Total);
                            decimal a_premium_net = track.GetDecimal(AccountType.Universal, i, "PNet", ListAggregate.Total);
                            decimal a_withdrawal_gross = track.GetDecimal(AccountType.Universal, i, "WGross", ListAggregate.Total);
                            decimal a_withdrawal_net = track.GetDecimal(AccountType.Universal, i, "WNet", ListAggregate.Total);
                            decimal a_fee = track.GetDecimal(AccountType.Universal, i, "Fee", ListAggregate.Total);
                            decimal a_expense = track.GetDecimal(AccountType.Universal, i, "Expense", ListAggregate.Total);
                            decimal a_premium = track.GetDecimal(AccountType.Universal, i, "MNet", ListAggregate.Total);
                            decimal a_tax = track.GetDecimal(AccountType.Universal, i, "Tax", ListAggregate.Total);
                            decimal a_stamps = track.GetDecimal(AccountType.Universal, i, "Stamps", ListAggregate.Total);
                            decimal a_i_universal = track.GetDecimal(AccountType.Universal, i, "IAmount", ListAggregate.Total);

                            // Fee is the gross-to-net gap on premiums and withdrawals plus fee and
                            // expense, e.g. PGross 100, PNet 95, WGross 0, WNet 0, Fee 2, Expense
                            // 1 adds 8.
                            this.fee += ((a_premium_gross - a_premium_net) + (a_withdrawal_gross - a_withdrawal_net) + a_fee + a_expense);
                            this.tax += (a_tax);
                            this.stamps += a_stamps;
                            this.premium += a_premium;
                            // IAmount is subtracted, so a positive universal interest figure
                            // lowers i_universal.
                            this.i_universal -= (a_i_universal);
                        }//End if
                        {
                            decimal a_loan_gross = track.GetDecimal(AccountType.Loan, i, "LGross", ListAggregate.Total);
                            decimal a_loan_net = track.GetDecimal(AccountType.Loan, i, "LNet", ListAggregate.Total);
                            decimal a_repayment_gross = track.GetDecimal(AccountType.Loan, i, "RGross", ListAggregate.Total);
                            decimal a_repayment_net = track.GetDecimal(AccountType.Loan, i, "RNet", ListAggregate.Total);
                            decimal a_tax = track.GetDecimal(AccountType.Loan, i, "Tax", ListAggregate.Total);
                            decimal a_i_loan = track.GetDecimal(AccountType.Loan, i, "IAmount", ListAggregate.Total);

                            // Loan fee is the gross-to-net gap on loans and repayments, e.g.
                            // LGross 500, LNet 490, RGross 0, RNet 0 adds 10.
                            this.fee += ((a_loan_gross - a_loan_net) + (a_repayment_gross - a_repayment_net));
                            this.tax += a_tax;
                            this.i_loan += a_i_loan;
                        }
                    }//End if
                }//Next i
            }//End if
        }//End of Accumulate
    }//End of ReportUniversalLifeContract

    /// <summary>
    /// Holds the filed transactions of one account kind for a contract, split by the sign rule used
    /// when filing.
    /// </summary>
    public class ReportUniversalLifeAccount
    {
        /// <summary>
        /// ReportUniversalLifeTrans entries whose amount was zero or negative when filed by the
        /// contract constructor.
        /// </summary>
        public ArrayList debit;
        /// <summary>
        /// ReportUniversalLifeTrans entries whose amount was positive when filed.
        /// </summary>
        public ArrayList credit;

        public ReportUniversalLifeAccount()
        {
            debit = new ArrayList();
            credit = new ArrayList();
        }//End of constructor

        public int DebitCount
        {
            get
            {
                return debit.Count;
            }//End of get
        }//End of DebitCount

        /// <summary>
        /// Adds the debit amounts as stored, so the result is zero or negative for entries filed by
        /// the contract constructor.
        /// </summary>
        public decimal DebitAmount
        {
            get
            {
                decimal d = 0.00M;
                for(int i=0;i<debit.Count;i++)
                {
                    ReportUniversalLifeTrans t = (ReportUniversalLifeTrans)debit[i];
                    d += t.amount;
                }//Next i
                return d;
            }//End of get
        }//End of DebitAmount

        public int CreditCount
        {
            get
            {
                return credit.Count;
            }//End of get
        }//End of CreditCount

        /// <summary>
        /// Adds the credit amounts as stored.
        /// </summary>
        public decimal CreditAmount
        {
            get
            {
                decimal c = 0.00M;
                for(int i=0;i<credit.Count;i++)
                {
                    ReportUniversalLifeTrans t = (ReportUniversalLifeTrans)credit[i];
                    c += t.amount;
                }//Next i
                return c;
            }//End of get
        }//End of CreditAmount

        /// <summary>
        /// Count of entries in both lists.
        /// </summary>
        public int TotalCount
        {
            get
            {
                int t = 0;
                t += this.DebitCount;
                t += this.CreditCount;
                return t;
            }//End of get
        }//End of TotalCount

        /// <summary>
        /// Debits and credits are added, so credits of 100 and debits of -30 give 70.
        /// </summary>
        public decimal TotalAmount
        {
            get
            {
                decimal t = 0.00M;
                t += this.DebitAmount;
                t += this.CreditAmount;
                return t;
            }//End of get
        }//End of TotalAmount
    }//End of ReportUniversalLifeAccount

    /// <summary>
    /// A copy of three columns from one TransItem row, kept so totals can be read without the row.
    /// </summary>
    public class ReportUniversalLifeTrans
    {
        public long identity;
        public DateTime date;
        public decimal amount;

        public ReportUniversalLifeTrans()
        {
            identity = 0L;
            date = new DateTime(0L);
            amount = 0.00M;
        }//End of constructor

        /// <summary>
        /// Reads identity, creation date and amount from the row; nothing else about the
        /// transaction is kept.
        /// </summary>
        public ReportUniversalLifeTrans(TableBasic t_trans)
        {
            identity = t_trans["TransIdentity"].GetInt64();
            date = t_trans["DateCreated"].GetDateTime();
            amount = t_trans["Amount"].GetDecimal();
        }//End of constructor
    }//End of ReportUniversalLifeTrans

    /// <summary>
    /// Top of the report: currency buckets plus a flag showing whose contracts were added.
    /// </summary>
    public class ReportFlexiCashResult
    {
        /// <summary>
        /// Report context; its my_guid decides the report flag in Append.
        /// </summary>
        public ReportMyInfo my_info;
        public ArrayList list;
        /// <summary>
        /// 0 until a contract is added, 1 while every contract came from the user whose guid is
        /// my_guid, and 2 once any contract from another user is added.
        /// </summary>
        public int report;

        public ReportFlexiCashResult(ReportMyInfo my_info)
        {
            this.my_info = my_info;
            list = new ArrayList();
            report = 0;
        }//End of constructor

        /// <summary>
        /// Adds each currency bucket's Count into one figure; an empty result yields 0.
        /// </summary>
        public int Count
        {
            get
            {
                int n = 0;
                for(int i=list.Count, j=0;j<i;j++)
                {
                    ReportFlexiCashCurrency currency = (ReportFlexiCashCurrency)list[j];
                    n += currency.Count;
                }//Next j
                return n;
            }//End of get
        }//End of Count

        public void Append(UtilityStore store, RateBook r_book, TableBasic t_user, TableBasic t_person, TableBasic t_ill, TableBasic t_app, TableBasic t_contract, BasicTreeData my_data, string r_path, DateTime d_from, DateTime d_thru, DateTime d_to, int format)
        {
            // Math.Max keeps the flag from going down, so after a 2 a later matching user still
            // leaves it at 2.
            if (String.Compare(my_info.my_guid, t_user.MyGuid, true) == 0)
            {
                report = Math.Max(report, 1);
            }
            else
            {
                report = Math.Max(report, 2);
            }//End if

            // Contracts are grouped by their own CurrencyCode column, compared without regard to
            // case.
            string code = t_contract["CurrencyCode"].GetString();
            bool found = false;

            // n is taken before any insert, so a bucket added in this call is not searched again.
            int n = list.Count;
            for (int i = 0; i < n; i++)
            {
                ReportFlexiCashCurrency b = (ReportFlexiCashCurrency)list[i];
                if (String.Compare(code, b.c_code, true) == 0)
                {
                    b.Append(store, r_book, t_user, t_person, t_ill, t_app, t_contract, my_data, r_path, d_from, d_thru, d_to, format);
                    found = true;
                    break;
                }//End if
            }//Next i

            // A new bucket gets its first contract before insertion, then goes before the first
            // bucket whose Compare result puts it after the new one, keeping ties in arrival
            // order.
            if (!found)
            {
                ReportFlexiCashCurrency currency = new ReportFlexiCashCurrency(code);
                currency.Append(store, r_book, t_user, t_person, t_ill, t_app, t_contract, my_data, r_path, d_from, d_thru, d_to, format);
                int i = 0;
                for (; i < n; i++)
                {
                    ReportFlexiCashCurrency b = (ReportFlexiCashCurrency)list[i];
                    if (currency.Compare(b) < 0)
                    {
                        break;
                    }//End if
                }//Next i
                list.Insert(i, currency);
            }//End if
        }//End of Append
    }//End of ReportFlexiCashResult
}//End of namespace
