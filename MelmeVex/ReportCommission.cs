/*
 * Builds the commission report as a three-level tree that stays sorted as rows arrive.
 * ReportCommResult holds one ReportCommCurrency per currency code, each currency holds one
 * ReportCommAgent per agent, and each agent holds ReportCommItem rows. A caller feeds one row at a
 * time to ReportCommResult.Append, which resolves the currency and passes the row down. Each level
 * either finds a child by a case-insensitive key or creates one and inserts it in sorted position,
 * so no later sort is needed. Counts and commission sums are recomputed on every read by walking
 * the lists. A row comes from t_res, or from t_person, t_contract and t_trans when t_res is null.
 */
using System;
using System.Collections;
using System.Globalization;

using Library;

namespace MelmeVex
{
    // -------------------------------------------------------------------
    public class ReportCommResult
    {
        //
        // Members
        //
        public ReportMyInfo my_info;

        /// <summary>
        /// Holds ReportCommCurrency entries in ascending case-insensitive order of c_code; Append
        /// keeps this order by inserting each new currency in place.
        /// </summary>
        public ArrayList list;

        /// <summary>
        /// Stays 0 until the first Append, then 1 while every appended row matched my_info, and 2
        /// from the first row that did not; Math.Max stops it from dropping back to 1.
        /// </summary>
        public int report;

        //
        // Methods
        //
        public ReportCommResult(ReportMyInfo my_info)
        {
            this.my_info = my_info;
            this.list = new ArrayList();
            this.report = 0;
        }

        /// <summary>
        /// Counts items across all currencies by adding each currency's agent totals on every read;
        /// an empty list gives 0.
        /// </summary>
        public int TotalCount
        {
            get
            {
                int total = 0;
                int list_count = list.Count;
                for (int i = 0; i < list_count; ++i)
                {
                    ReportCommCurrency currency =
                        (ReportCommCurrency)list[i];
                    total += currency.TotalCount;
                }
                return total;
            }
        }

        /// <summary>
        /// Routes one commission row to its currency group, creating the group if needed. When
        /// t_res is null, t_contract and t_trans are dereferenced directly and must not be null;
        /// t_person is passed down to ReportCommItem, which reads it only on that path.
        /// </summary>
        public void Append(
            TableBasic t_res,
            TableBasic t_person,
            TableBasic t_contract,
            TableBasic t_trans,
            string the_number,
            string the_name,
            decimal the_tax,
            decimal the_net)
        {
            // The match result only raises the report flag; it plays no part in which currency or
            // agent the row joins.
            bool ismatch = this.my_info.IsMatch(the_number, the_name);
            if (ismatch)
            {
                this.report = Math.Max(this.report, 1);
            }
            else
            {
                this.report = Math.Max(this.report, 2);
            }

            // The code comes from the base source first and is replaced by CodeIn whenever
            // exchange data is present. For example, DataIn CurrencyCode "USD" with a DataExchange
            // whose CodeIn is "CAD" files the row under "CAD".
            string c_code = String.Empty;
            if (t_res != null)
            {
                Packet p_in = new Packet();
                p_in.MarkupIn(t_res["DataIn"].GetString(), "Packet");
                c_code = p_in.GetString("CurrencyCode");

                Packet p_buffer = new Packet();
                p_buffer.MarkupIn(t_res["DataPayment"].GetString(), "Packet");
                string d_exchange = p_buffer.GetString("DataExchange");
                // An empty DataExchange string means there is no exchange packet, so the code from
                // DataIn stays.
                if (d_exchange.Length > 0)
                {
                    Packet p_exchange = new Packet();
                    p_exchange.MarkupIn(d_exchange, "Packet");
                    c_code = p_exchange.GetString("CodeIn");
                }
            }
            else
            {
                c_code = t_contract["CurrencyCode"].GetString();

                string d_exchange = t_trans["DataExchange"].GetString();
                if (d_exchange.Length > 0)
                {
                    Packet p_exchange = new Packet();
                    p_exchange.MarkupIn(d_exchange, "Packet");
                    c_code = p_exchange.GetString("CodeIn");
                }
            }

            // This is a linear scan with a case-insensitive match, so "usd" and "USD" share one
            // group and the first match wins.
            bool found = false;
            int list_count = list.Count;
            for (int i = 0; i < list_count; ++i)
            {
                ReportCommCurrency currency = (ReportCommCurrency)list[i];
                if (String.Compare(c_code, currency.c_code, true) == 0)
                {
                    currency.Append(
                        t_res, t_person, t_contract, t_trans,
                        the_number, the_name, the_tax, the_net);
                    found = true;
                    break;
                }
            }
            if (!found)
            {
                ReportCommCurrency new_currency = new ReportCommCurrency(c_code);
                new_currency.Append(
                    t_res, t_person, t_contract, t_trans,
                    the_number, the_name, the_tax, the_net);
                // The new currency goes before the first existing one that sorts after it;
                // list_count is still valid because the list has not changed since it was read.
                // For example, [CAD, USD] plus EUR gives index 1 and the list [CAD, EUR, USD].
                int index = 0;
                for (; index < list_count; ++index)
                {
                    if (new_currency.Compare((ReportCommCurrency)list[index]) < 0)
                    {
                        break;
                    }
                }
                list.Insert(index, new_currency);
            }
        }
    }

    // -------------------------------------------------------------------
    public class ReportCommCurrency
    {
        //
        // Members
        //
        public string c_code;
        /// <summary>
        /// The display name and number format are resolved through TextForm from the code. The
        /// parameterless constructor leaves the code empty and uses the current currency format
        /// instead.
        /// </summary>
        public string c_name;

        public NumberFormatInfo form_info;

        /// <summary>
        /// Holds ReportCommAgent entries in the order set by ReportCommAgent.Compare.
        /// </summary>
        public ArrayList list;

        //
        // Methods
        //
        public ReportCommCurrency()
        {
            c_code = String.Empty;
            c_name = String.Empty;
            form_info = TextForm.CurrencyInfoCurrent;
            list = new ArrayList();
        }

        public ReportCommCurrency(string currency)
        {
            c_code = currency;
            c_name = TextForm.GetCurrencyName(currency);
            form_info = TextForm.GetCurrencyInfo(currency);
            list = new ArrayList();
        }

        /// <summary>
        /// Adds up the item counts of all agents on each read.
        /// </summary>
        public int TotalCount
        {
            get
            {
                int total = 0;
                int list_count = list.Count;
                for (int i = 0; i < list_count; ++i)
                {
                    ReportCommAgent agent = (ReportCommAgent)list[i];
                    total += agent.TotalCount;
                }
                return total;
            }
        }

        /// <summary>
        /// Uses a case-insensitive, culture-aware String.Compare of the codes; the same rule
        /// decides grouping in ReportCommResult.Append.
        /// </summary>
        public int Compare(ReportCommCurrency that)
        {
            return String.Compare(this.c_code, that.c_code, true);
        }

        /// <summary>
        /// Gives the row to the first agent whose IsMatch accepts the number and name. Otherwise it
        /// builds a new agent from those values and inserts it in sorted position. IsMatch and
        /// Compare both use the number when both sides have one and the name otherwise, so grouping
        /// and ordering follow the same key.
        /// </summary>
        public void Append(
            TableBasic t_res,
            TableBasic t_person,
            TableBasic t_contract,
            TableBasic t_trans,
            string the_number,
            string the_name,
            decimal the_tax,
            decimal the_net)
        {
            bool found = false;
            int list_count = list.Count;
            for (int i = 0; i < list_count; ++i)
            {
                ReportCommAgent agent = (ReportCommAgent)list[i];
                if (agent.IsMatch(the_number, the_name))
                {
                    agent.Append(
                        t_res, t_person, t_contract, t_trans,
                        the_tax, the_net);
                    found = true;
                    break;
                }
            }
            if (!found)
            {
                // The agent is built with the parameterless constructor and its fields are set
                // afterwards, which ends in the same state as the two-argument constructor.
                ReportCommAgent new_agent = new ReportCommAgent();
                new_agent.agent_number = the_number;
                new_agent.agent_name = the_name;
                new_agent.Append(
                    t_res, t_person, t_contract, t_trans,
                    the_tax, the_net);
                int index = 0;
                for (; index < list_count; ++index)
                {
                    if (new_agent.Compare((ReportCommAgent)list[index]) < 0)
                    {
                        break;
                    }
                }
                list.Insert(index, new_agent);
            }
        }
    }

    // -------------------------------------------------------------------
    public class ReportCommAgent
    {
        //
        // Members
        //
        public string agent_number;
        public string agent_name;

        /// <summary>
        /// Holds ReportCommItem rows in the order set by ReportCommItem.Compare; TotalCount is the
        /// length of this list.
        /// </summary>
        public ArrayList list;

        //
        // Methods
        //
        public ReportCommAgent()
        {
            agent_number = String.Empty;
            agent_name = String.Empty;
            list = new ArrayList();
        }

        public ReportCommAgent(string the_number, string the_name)
        {
            agent_number = the_number;
            agent_name = the_name;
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
        /// Adds up each item's gross, which is net plus tax per item. comm_tax and comm_net below
        /// sum their own fields the same way, and all three give 0 for an empty agent.
        /// </summary>
        public decimal comm_gross
        {
            get
            {
                decimal comm_gross = (decimal)0;
                int list_count = list.Count;
                for (int i = 0; i < list_count; ++i)
                {
                    ReportCommItem item = (ReportCommItem)list[i];
                    comm_gross += item.comm_gross;
                }
                return comm_gross;
            }
        }

        public decimal comm_tax
        {
            get
            {
                decimal comm_tax = (decimal)0;
                int list_count = list.Count;
                for (int i = 0; i < list_count; ++i)
                {
                    ReportCommItem item = (ReportCommItem)list[i];
                    comm_tax += item.comm_tax;
                }
                return comm_tax;
            }
        }

        public decimal comm_net
        {
            get
            {
                decimal comm_net = (decimal)0;
                int list_count = list.Count;
                for (int i = 0; i < list_count; ++i)
                {
                    ReportCommItem item = (ReportCommItem)list[i];
                    comm_net += item.comm_net;
                }
                return comm_net;
            }
        }

        /// <summary>
        /// Returns "Agent:  " (with two spaces) followed by the name and number joined by " - ",
        /// skipping whichever is empty. For example, name "A" and number "42" give "Agent:  A -
        /// 42", a number alone gives "Agent:  42", and both empty give "Agent:  ".
        /// </summary>
        public string Text()
        {
            string t_name = String.Empty;
            if (this.agent_name.Length > 0)
            {
                if (t_name.Length > 0)
                {
                    t_name += " - ";
                }
                t_name += this.agent_name;
            }
            if (this.agent_number.Length > 0)
            {
                if (t_name.Length > 0)
                {
                    t_name += " - ";
                }
                t_name += this.agent_number;
            }
            return "Agent:  " + t_name;
        }

        /// <summary>
        /// The number decides the match when both sides have one, so "7" against "7" matches even
        /// if the names differ. If either number is empty, the names are compared
        /// case-insensitively instead, so two agents with empty names and one missing number match.
        /// </summary>
        public bool IsMatch(string the_number, string the_name)
        {
            bool ismatch = false;
            if (this.agent_number.Length > 0 && the_number.Length > 0)
            {
                if (String.Compare(this.agent_number, the_number, true) == 0)
                {
                    ismatch = true;
                }
            }
            else if (String.Compare(this.agent_name, the_name, true) == 0)
            {
                ismatch = true;
            }
            return ismatch;
        }

        /// <summary>
        /// Uses the same number-else-name rule as IsMatch, so the sort key agrees with the grouping
        /// key.
        /// </summary>
        public int Compare(ReportCommAgent that)
        {
            int cmp;
            if (this.agent_number.Length > 0 && that.agent_number.Length > 0)
            {
                cmp = String.Compare(this.agent_number, that.agent_number, true);
            }
            else
            {
                cmp = String.Compare(this.agent_name, that.agent_name, true);
            }
            return cmp;
        }

        /// <summary>
        /// Builds the item and inserts it before the first item that sorts after it, so items with
        /// equal keys stay in arrival order.
        /// </summary>
        public void Append(
            TableBasic t_res,
            TableBasic t_person,
            TableBasic t_contract,
            TableBasic t_trans,
            decimal the_tax,
            decimal the_net)
        {
            ReportCommItem item = new ReportCommItem(
                t_res, t_person, t_contract, t_trans, the_tax, the_net);
            int list_count = list.Count;
            int i = 0;
            for (; i < list_count; ++i)
            {
                if (item.Compare(((ReportCommItem)list[i])) < 0)
                {
                    break;
                }
            }
            list.Insert(i, item);
        }
    }

    // -------------------------------------------------------------------
    public class ReportCommItem
    {
        //
        // Members
        //
        public long res_identity;
        public string res_number;

        public string client_name;

        public string policy_number;

        public string product_index;
        public string product_name;

        public long trans_identity;
        public string trans_number;

        /// <summary>
        /// Set only when t_res is null; items built from t_res keep the default 0.
        /// </summary>
        public long the_class;
        /// <summary>
        /// A DateTime of zero ticks (0001-01-01) stands for "no date" in every date field of this
        /// class.
        /// </summary>
        public DateTime date_invoiced;
        public DateTime date_paid;

        public DateTime date_received;
        public long cleared_state;
        public DateTime date_cleared;

        public decimal comm_tax;
        public decimal comm_net;

        //
        // Methods
        //
        public ReportCommItem()
        {
            res_identity = 0;
            res_number = String.Empty;

            client_name = String.Empty;

            policy_number = String.Empty;

            product_index = String.Empty;
            product_name = String.Empty;

            trans_identity = 0;
            trans_number = String.Empty;

            date_invoiced = new DateTime(0);
            date_paid = new DateTime(0);

            date_received = new DateTime(0);
            cleared_state = 0;
            date_cleared = new DateTime(0);

            comm_tax = (decimal)0;
            comm_net = (decimal)0;
        }

        /// <summary>
        /// Fills the item from t_res when it is given, and otherwise from t_trans, t_person and
        /// t_contract. On the second path all three must not be null. the_tax and the_net are
        /// copied unchanged on both paths.
        /// </summary>
        public ReportCommItem(
            TableBasic t_res,
            TableBasic t_person,
            TableBasic t_contract,
            TableBasic t_trans,
            decimal the_tax,
            decimal the_net)
        {
            if (t_res != null)
            {
                this.res_identity = t_res["ResIdentity"].GetInt64();
                this.res_number = t_res["ResNumber"].GetString();

                // The person, product and payment details are markup strings in t_res columns, and
                // each is parsed into its own Packet before its fields are read.
                Packet p_person = new Packet();
                Packet p_product = new Packet();
                Packet p_buffer = new Packet();
                p_person.MarkupIn(t_res["DataPerson"].GetString(), "Packet");
                p_product.MarkupIn(t_res["DataProduct"].GetString(), "Packet");
                p_buffer.MarkupIn(t_res["DataPayment"].GetString(), "Packet");

                this.client_name = p_person.GetString("ClientNameReverse");

                this.policy_number = t_res["PolicyNumber"].GetString();

                this.product_index = p_product.GetString("ProductIndex");
                this.product_name = p_product.GetString("ProductName");

                // Rows from t_res all have trans_identity 0, so Compare falls through to
                // res_identity to order them within a product index.
                this.trans_identity = 0;
                this.trans_number = t_res["TransNumber"].GetString();

                this.date_invoiced = new DateTime(0);
                this.date_paid = new DateTime(0);

                this.date_received = t_res["DateReserved"].GetDateTime();
                this.cleared_state = p_buffer.GetInt64("ClearedState");
                // A cleared date is read only for the Approved and Declined states; any other
                // state leaves the zero date.
                if (this.cleared_state == (long)ClearedState.Approved || this.cleared_state == (long)ClearedState.Declined)
                {
                    this.date_cleared = p_buffer.GetDateTime("DateCleared");
                }
                else
                {
                    this.date_cleared = new DateTime(0);
                }
            }
            else
            {
                // Rows from t_trans have res_identity 0, so Compare orders them by trans_identity
                // within a product index.
                this.res_identity = 0;
                this.res_number = t_trans["ResNumber"].GetString();

                string person_first = t_person["NameFirst"].GetString();
                string person_middle = t_person["NameMiddle"].GetString();
                string person_last = t_person["NameLast"].GetString();
                this.client_name = PersonName.NameFullReverse(
                    person_first, person_middle, person_last);

                this.policy_number = t_contract["PolicyNumber"].GetString();

                this.product_index = t_contract["ProductIndex"].GetString();
                this.product_name = t_contract["ProductName"].GetString();

                this.trans_identity = t_trans["TransIdentity"].GetInt64();
                this.trans_number = t_trans["TransNumber"].GetString();

                // The class decides which dates apply: Debit fills the invoiced and paid dates,
                // Credit fills the received and clearing fields, and any other class leaves them
                // all zero.
                this.the_class = t_trans["Class"].GetInt64();
                if (the_class == (long)MyClass.Debit)
                {
                    this.date_invoiced = t_trans["DateCreated"].GetDateTime();
                    bool ispaid = t_trans["IsPaid"].GetBoolean();
                    if (ispaid)
                    {
                        this.date_paid = t_trans["DatePaid"].GetDateTime();
                    }
                    else
                    {
                        this.date_paid = new DateTime(0);
                    }
                }
                else
                {
                    this.date_invoiced = new DateTime(0);
                    this.date_paid = new DateTime(0);
                }

                // A Debit row falls to the else branch here, so its received and clearing fields
                // stay zero.
                if (the_class == (long)MyClass.Credit)
                {
                    // DateCreated is the default received date, and DateReceived replaces it when
                    // that column is not null.
                    this.date_received = t_trans["DateCreated"].GetDateTime();
                    if (!t_trans["DateReceived"].IsNull)
                    {
                        this.date_received = t_trans["DateReceived"].GetDateTime();
                    }

                    this.cleared_state = t_trans["ClearedState"].GetInt64();
                    if (this.cleared_state == (long)ClearedState.Approved || this.cleared_state == (long)ClearedState.Declined)
                    {
                        this.date_cleared = t_trans["DateCleared"].GetDateTime();
                    }
                    else
                    {
                        this.date_cleared = new DateTime(0);
                    }
                }
                else
                {
                    this.date_received = new DateTime(0);
                    this.cleared_state = 0;
                    this.date_cleared = new DateTime(0);
                }
            }

            comm_tax = the_tax;
            comm_net = the_net;
        }

        /// <summary>
        /// Gross is net plus tax, so net 100 with tax 15 gives 115.
        /// </summary>
        public decimal comm_gross
        {
            get
            {
                return comm_net + comm_tax;
            }
        }

        /// <summary>
        /// Orders by product index (case-insensitive), then by trans_identity, then by
        /// res_identity, and Math.Sign reduces each long difference to -1, 0 or 1. For example,
        /// equal indexes with trans identities 9 and 4 give Sign(5) = 1, so the first item sorts
        /// after the second.
        /// </summary>
        public int Compare(ReportCommItem that)
        {
            int cmp = String.Compare(this.product_index, that.product_index, true);
            if (cmp == 0)
            {
                cmp = Math.Sign(this.trans_identity - that.trans_identity);
                if (cmp == 0)
                {
                    cmp = Math.Sign(this.res_identity - that.res_identity);
                }
            }
            return cmp;
        }
    }
}
