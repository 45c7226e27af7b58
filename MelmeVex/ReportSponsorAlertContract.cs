/*
 * Holds one sponsor alert line: a contract with its due date, product, benefit and gross premium,
 * plus client and sponsor details. The table constructor puts the application's form data and the
 * contract's fields into one packet. It runs ContractPlugIn.Invoke for the contract type to get
 * the client and report values. It then invokes the plug-in again on the same packet for a PayFee
 * object that turns the premium into a gross figure. Compare orders lines by due date only.
 */
using System;
using System.Windows.Forms;

namespace MelmeVex
{
    public class ReportSponsorAlertContract
    {
        // client 
        public String client_name;
        public int client_sex;
        public DateTime client_dob;

        // policy 
        public String the_type;
        public String currency;
        public Int64 policy_identity;
        public String policy_number;
        public DateTime date_due;
        public String product_index;
        public String product_name;
        public Decimal benefit_amount;
        public int premium_mode;
        public Decimal premium_amount;

        // sponsor 
        public Int64 sponsor_identity;
        public String sponsor_number;
        public String sponsor_name;
        public String sponsor_phone;
        public String sponsor_email;

        // constructor 
        public ReportSponsorAlertContract()
        {
            client_name = String.Empty;
            client_sex = 0;
            client_dob = new DateTime();

            the_type = String.Empty;
            currency = String.Empty;
            policy_identity = 0;
            policy_number = String.Empty;
            date_due = new DateTime();
            product_index = String.Empty;
            product_name = String.Empty;
            benefit_amount = 0;
            premium_mode = 0;
            premium_amount = 0;

            sponsor_identity = 0;
            sponsor_number = String.Empty;
            sponsor_name = String.Empty;
            sponsor_phone = String.Empty;
            sponsor_email = String.Empty;
        }

        public ReportSponsorAlertContract(
            Library.TableBasic t_sponsor,
            Library.TableBasic t_person,
            Library.TableBasic t_app,
            Library.TableBasic t_contract,
            String r_path)
        {
            // plug 
            String the_type_x = t_contract["Type"].GetString();
            Library.Packet data = new Library.Packet();
            // Form data and the contract fields pulled by TableContract.Pull go into the packet
            // before the plug-in call, and the Report* values read below come from that same
            // packet afterwards.
            data["FormData"] = t_app["FormData"].GetString();
            TableContract.Pull(data, t_contract);
            ContractPlugIn.Invoke(r_path, the_type_x, data, "ReportInfoCurrent");
            client_name = data.GetString("ReportClientName");
            client_sex = data.GetInt32("ReportClientSex");
            client_dob = data.GetDateTime("ReportClientDOB");

            // type 
            the_type = the_type_x;
            currency = t_contract["CurrencyCode"].GetString();
            policy_identity = t_contract["PolicyIdentity"].GetInt64();
            policy_number = t_contract["PolicyNumber"].GetString();
            // time 
            date_due = t_contract["DatePaidTo"].GetDateTime().Date;
            product_index = t_contract["ProductIndex"].GetString();
            product_name = t_contract["ProductName"].GetString();
            benefit_amount = data.GetDecimal("ReportBenefitAmount");
            premium_mode = data.GetInt32("ReportPremiumMode");
            premium_amount = data.GetDecimal("ReportPremiumAmount");
            // The second call uses the same packet, and the PayFee read on the next line is taken
            // from that packet after this call.
            ContractPlugIn.Invoke(r_path, the_type_x, data, "GetPayFee Agent");
            DataNetCommon.PayFee s_pay = (DataNetCommon.PayFee)data["PayFee"];
            Decimal d_gross = 0;
            Decimal d_comm = 0;
            // CalcGross receives the plug-in's premium as its last argument and writes into
            // d_gross and d_comm by reference. Only the gross is kept, and it replaces
            // premium_amount.
            Decimal d_net = premium_amount;
            s_pay.CalcGross(ref d_gross, ref d_comm, d_net);
            premium_amount = d_gross;

            // sponsor 
            sponsor_identity = t_sponsor["SponsorIdentity"].GetInt64();
            sponsor_number = t_sponsor["SponsorNumber"].GetString();
            // The sponsor's name is read from the sponsor row's Node column.
            sponsor_name = t_sponsor["Node"].GetString();
            sponsor_phone = t_sponsor["Phone"].GetString();
            sponsor_email = t_sponsor["EMail"].GetString();
        }

        // sorting order 
        public int Compare(ReportSponsorAlertContract that)
        {
            return DateTime.Compare(date_due, that.date_due);
        }
    }
}
