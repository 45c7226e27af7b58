/*
 * Builds one loan-account row for the loans report from a contract row and an account row,
 * including a projected current balance and payment total. Client details come from the contract's
 * person markup, policy and product fields from the contract, and due figures from the account.
 * When the account carries fixed-payment data, the constructor steps day by day from the due date
 * to today. Each day it compounds the balance at a daily share of the annual rate and adds the
 * scheduled payment on matching days. Compare orders rows by product, then paid-to date, then
 * largest current payment first.
 */
using System;
using Library;
using DataNetModule;
using DataNetCommon;

namespace MelmeVex
{
    /// <summary>
    /// This stores the user, product, and client for a given policy.
    /// </summary>
    public class ReportLoansAccount
    {
        //------------------------------------------------------------
        //   Variables
        //------------------------------------------------------------
        public String client_name;
        public int client_sex;
        public DateTime client_dob;

        public String the_type;

        public String product_index;
        public String product_name;

        public Int64 policy_identity;
        public String policy_number;

        public LoanMode loan_mode;
        /// <summary>
        /// Holds the parsed fixed-payment settings from the account. It is null when the account
        /// has none or its markup fails to parse, and a null value skips the accrual loop.
        /// </summary>
        public Packet data_fixed;
        public DateTime date_paid_to;
        public DateTime due_date;
        public Decimal due_balance;
        public Decimal due_payment;
        /// <summary>
        /// Holds the projected values as of today. They start equal to the due figures and change
        /// only when data_fixed is present.
        /// </summary>
        public Decimal now_balance;
        public Decimal now_payment;

        //============================================================
        //   ReportLoansAccount
        //============================================================
        public ReportLoansAccount()
        {
            this.client_name = String.Empty;
            this.client_sex = 0;
            this.client_dob = new DateTime();

            this.the_type = String.Empty;

            this.product_index = String.Empty;
            this.product_name = String.Empty;

            this.policy_identity = 0;
            this.policy_number = String.Empty;

            this.loan_mode = LoanMode.Funds;
            this.data_fixed = null;
            this.date_paid_to = new DateTime();
            this.due_date = new DateTime();
            this.due_balance = 0;
            this.due_payment = 0;
            this.now_balance = 0;
            this.now_payment = 0;
        }
        //============================================================
        //   ReportLoansAccount
        //============================================================
        public ReportLoansAccount(
            TableBasic t_user,
            TableBasic t_person,
            TableBasic t_contract,
            TableBasic t_account)
        {
            // client_name

            Packet d_temp = new Packet();

            // Client data is stored as markup in the contract's DataPerson column and is parsed
            // into a temporary packet.
            d_temp.MarkupIn(t_contract["DataPerson"].GetString(), "Packet");
            // ClientReverse is used when it is present, otherwise ClientNameReverse.
            this.client_name = (d_temp.TestValue("ClientReverse")) ?
                d_temp.GetString("ClientReverse") :
                d_temp.GetString("ClientNameReverse");
            this.client_sex = d_temp.GetInt32("ClientSex");
            this.client_dob = d_temp.GetDateTime("ClientDOB");


            // the_type

            this.the_type = t_contract["Type"].GetString();


            // product_index
            // product_name

            this.product_index = t_contract["ProductIndex"].GetString();
            this.product_name = t_contract["ProductName"].GetString();



            // policy_identity
            // policy_number

            this.policy_identity = t_contract["PolicyIdentity"].GetInt64();
            this.policy_number = t_contract["PolicyNumber"].GetString();


            // loan_mode

            this.loan_mode = (LoanMode)t_account["LoanMode"].GetInt64();

            // data_fixed

            this.data_fixed = null;

            String s_fixed = t_account["DataFixed"].GetString();
            // An empty DataFixed string skips parsing. If parsing throws, the empty catch leaves
            // data_fixed null as well.
            if (s_fixed.Length > 0)
            {
                try
                {
                    Packet p_fixed = new Packet();
                    p_fixed.MarkupIn(s_fixed, "Packet");
                    this.data_fixed = p_fixed;
                }
                catch
                {
                }
            }


            // date_paid_to
            // due_date
            // due_balance
            // due_payment

            this.date_paid_to = t_account["DatePaidTo"].GetDateTime().Date;
            // Both dates are cut to midnight, so the day loop below compares whole days.
            this.due_date = t_account["DueDate"].GetDateTime().Date;
            this.due_balance = t_account["DueBalance"].GetDecimal();
            this.due_payment = t_account["DuePayment"].GetDecimal();


            // now_balance
            // now_payment

            this.now_balance = this.due_balance;
            this.now_payment = this.due_payment;

            if (this.data_fixed != null)
            {
                // The anchor date of the schedule: its day of month drives mode 3 and its weekday
                // drives mode 4.
                DateTime d = this.data_fixed.GetDateTime("Date").Date;

                decimal payment = this.data_fixed.GetDecimal("Payment");

                int mode_select = this.data_fixed.GetInt32("Mode");

                // Get the rate (compounded annually).
                decimal rate = this.data_fixed.GetDecimal("Rate");

                // Loop through each day from the due date to the 
                // current date.
                DateTime dn = DateTime.Today;
                // The day counter starts at the due date and moves forward before each day is
                // processed, so the due date itself is never compounded and today is the last day
                // processed. If the due date is today or later, nothing accrues.
                DateTime dc = this.due_date;
                while (dc < dn)
                {
                    // Transition to the next day.
                    dc = dc.AddDays(1).Date;       

                    // Calculate the daily rate based on the number of 
                    // days within the given year.

                    int y_days = (new DateTime(dc.Year, 12, 31) - 
                        new DateTime(dc.Year, 1, 1)).Days + 1;
                    // For a 365-day year, Dec 31 minus Jan 1 is 364 days, plus 1. The daily factor
                    // is (1 + rate/100)^(1/y_days), so a rate of 5 gives about 1.0001337 per day
                    // and compounds to about 1.05 over the whole year, with 366 used in leap
                    // years.
                    decimal daily_rate = (decimal)Math.Pow((1 + ((double)rate) * 
                        0.01), (1 / (double)y_days));

                    this.now_balance = this.now_balance * daily_rate;

                    bool f = false;

                    // Only modes 3 and 4 schedule payments. Any other mode still compounds the
                    // balance but adds nothing to now_payment.
                    switch (mode_select)
                    {

                        // same day of every month
                        case 3:
                            // Mode 3 pays on the anchor's day of month, capped at the month's
                            // length. An anchor on the 31st pays on 30 April, and on the 28th or
                            // 29th in February.
                            if (dc.Day == Math.Min(d.Day, 
                                DateTime.DaysInMonth(dc.Year, dc.Month)))
                            {
                                f = true;
                            }
                            break;

                        // repetitive week
                        case 4:
                            // Mode 4 pays on each day whose weekday matches the anchor's weekday.
                            if (dc.DayOfWeek == d.DayOfWeek)
                            {
                                f = true;
                            }
                            break;
                    }

                    if (f)
                    {
                        this.now_payment += payment;
                    }
                }
            }
        }

        //============================================================
        //   Compare
        //============================================================
        public int Compare(ReportLoansAccount that)
        {
            int result;

            result = String.Compare(this.product_index, that.product_index, 
                true);
            if (result == 0)
            {
                result = DateTime.Compare(this.date_paid_to, that.date_paid_to);
                if (result == 0)
                {
                    // The operands are reversed so that larger current payments sort first. If
                    // this row holds 200 and that row 150, Math.Sign(-50) = -1 and this row sorts
                    // first.
                    result = Math.Sign(that.now_payment - this.now_payment);
                }
            }

            return result;
        }
    }
}
