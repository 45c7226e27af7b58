/*
 * Holds one rebate line for a report, built from a contract row and a rebate packet. The table
 * constructor takes client details from the contract's DataPerson packet, policy and product
 * fields from the contract row, and type, name, date and amount from the rebate packet. Compare
 * sets the order used when ReportRebateUser inserts these lines into its sorted list: product
 * index ignoring case, then policy identity, then rebate date.
 */
using System;
using System.Windows.Forms;

namespace MelmeVex
{
    public class ReportRebateContract
    {
        // client 
        public String client_name;
        public int client_sex;
        public DateTime client_dob;

        // policy 
        public Int64 policy_identity;
        public String policy_number;
        public String product_index;
        public String product_name;
        public DateTime date_opened;
        
        // rebate 
        public String rebate_type;
        public String rebate_name;
        public DateTime date_rebate;
        public Decimal rebate_amount;
        
        // constructor 
        public ReportRebateContract()
        {
            client_name = String.Empty;
            client_sex = 0;
            client_dob = new DateTime();

            policy_identity = 0;
            policy_number = String.Empty;
            product_index = String.Empty;
            product_name = String.Empty;
            date_opened = new DateTime();

            rebate_type = String.Empty;
            rebate_name = String.Empty;
            date_rebate = new DateTime();
            rebate_amount = 0;
        }

        public ReportRebateContract(
            Library.TableBasic t_contract,
            Library.Packet data_rebate)
        {
            // client 
            Library.Packet data = new Library.Packet();
            data.MarkupIn(t_contract["DataPerson"].GetString(), "Packet");
            // Uses ClientReverse when the person packet has a value for it, and otherwise falls
            // back to ClientNameReverse.
            client_name = data.TestValue("ClientReverse") ?
                data.GetString("ClientReverse") : data.GetString("ClientNameReverse");
            client_sex = data.GetInt32("ClientSex");
            client_dob = data.GetDateTime("ClientDOB");

            // policy 
            policy_identity = t_contract["PolicyIdentity"].GetInt64();
            policy_number = t_contract["PolicyNumber"].GetString();
            product_index = t_contract["ProductIndex"].GetString();
            product_name = t_contract["ProductName"].GetString();
            date_opened = t_contract["DateOpened"].GetDateTime();

            // rebate 
            rebate_type = data_rebate.GetString("Type");
            rebate_name = data_rebate.GetString("Name");
            date_rebate = data_rebate.GetDateTime("Date");
            rebate_amount = data_rebate.GetDecimal("Amount");
        }

        // sorting order 
        public int Compare(ReportRebateContract that)
        {
            int compare = String.Compare(product_index, that.product_index, true);
            if (compare == 0)
            {
                // Sign keeps the result at -1, 0 or 1. Policy 40 against 45 gives -1, so the
                // smaller identity comes first.
                compare = Math.Sign(policy_identity - that.policy_identity);
                if (compare == 0)
                {
                    // Rebates on the same product and policy are ordered by date, earliest first.
                    compare = DateTime.Compare(date_rebate, that.date_rebate);
                }
            }
            return compare;
        }
    }
}
