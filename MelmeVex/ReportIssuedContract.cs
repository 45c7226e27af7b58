/*
 * Builds one issued-report row by merging a contract table row with values produced by the
 * contract type's plug-in, and defines the order used when rows go into a user's list. The loading
 * constructor puts the application's form data and the contract fields into one packet and runs
 * the plug-in's report step on it. It then reads the client, benefit and premium values back out
 * of that packet. A second plug-in step supplies a fee object that turns the premium into its net
 * amount, and Compare sorts rows by product index and then by policy identity.
 */
using System;
using Library;
using DataNetModule;
using DataNetCommon;

namespace MelmeVex
{
    /// <summary>
    /// This stores the user, product, and client for a given contract.
    /// </summary>
    public class ReportIssuedContract
    {
        //------------------------------------------------------------
        //   Variables
        //------------------------------------------------------------
        public String client_name;
        public int client_sex;
        public DateTime client_dob;

        public String the_type;
        public Int64 policy_identity;
        public String policy_number;
        public DateTime date_issued;
        public String product_index;
        public String product_name;
        public Decimal benefit_amount;

        public int premium_mode;
        public Decimal premium_amount;

        //============================================================
        //   ReportIssuedContract
        //============================================================
        public ReportIssuedContract()
        {
            this.client_name = String.Empty;
            this.client_sex = 0;
            this.client_dob = new DateTime();
            this.the_type = String.Empty;
            this.policy_identity = 0;
            this.policy_number = String.Empty;
            this.date_issued = new DateTime();
            this.product_index = String.Empty;
            this.product_name = String.Empty;
            this.benefit_amount = 0;
            this.premium_mode = 0;
            this.premium_amount = 0;
        }
        //============================================================
        //   ReportIssuedContract
        //============================================================
        public ReportIssuedContract(
            TableBasic t_person,
            TableBasic t_app,
            TableBasic t_contract,
            String r_path)
        {
            // Load the plug-ins associated with this application.

            String type = t_contract["Type"].GetString();

            // One packet serves both plug-in calls below: FormData from the application goes in
            // first, then TableContract.Pull is given the same packet together with the contract
            // row.
            Packet d_contract = new Packet();
            d_contract["FormData"] = t_app["FormData"].GetString();
            TableContract.Pull(d_contract, t_contract);

            // Every Report* key read below is taken from this packet after this call, so the call
            // has to run before any of those reads.
            ContractPlugIn.Invoke(r_path, type, d_contract, "ReportInfoIssue");


            this.the_type = type;

            this.client_name = d_contract.GetString("ReportClientName");
            this.client_sex = d_contract.GetInt32("ReportClientSex");
            this.client_dob = d_contract.GetDateTime("ReportClientDOB");

            // Identity, number, issue date and product come straight from the contract row, not
            // from the plug-in packet.
            this.policy_identity = t_contract["PolicyIdentity"].GetInt64();
            this.policy_number = t_contract["PolicyNumber"].GetString();
            this.date_issued = t_contract["DateIssued"].GetDateTime();
            this.product_index = t_contract["ProductIndex"].GetString();
            this.product_name = t_contract["ProductName"].GetString();
            this.benefit_amount = d_contract.GetDecimal("ReportBenefitAmount");

            this.premium_mode = d_contract.GetInt32("ReportPremiumMode");
            this.premium_amount = d_contract.GetDecimal("ReportPremiumAmount");
            // This second call has to leave a PayFee object under the "PayFee" key, because the
            // cast on the next line depends on it.
            ContractPlugIn.Invoke(r_path, type, d_contract,
                "GetPayFee Agent");
            PayFee p_fee = (PayFee)d_contract["PayFee"];
            Decimal amtNet = 0;
            Decimal amtSales = 0;
            Decimal amtGross = this.premium_amount;
            // CalcGross is handed the gross premium and writes the net and sales amounts through
            // the ref arguments. Only the net amount is kept, and it replaces the gross premium
            // read from the packet.
            p_fee.CalcGross(ref amtNet, ref amtSales, amtGross);
            this.premium_amount = amtNet;
        }

        //============================================================
        //   Compare
        //============================================================
        public int Compare(ReportIssuedContract that)
        {
            int result;

            result = String.Compare(this.product_index, that.product_index, true);
            if (result == 0)
            {
                // When the product indexes tie (compared ignoring case), policy identity decides
                // with -1, 0 or 1. For example, identities 7 and 12 give Math.Sign(-5) = -1, so 7
                // sorts first.
                result = Math.Sign(this.policy_identity - that.policy_identity);
            }

            return result;
        }
    }
}
