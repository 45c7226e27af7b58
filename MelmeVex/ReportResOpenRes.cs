/*
 * Holds one open reservation line for a report, flattened from a reservation row and an optional
 * sponsor row. The table constructor parses the reservation's person, product, input and payment
 * packets, each stored as text in its own column. It copies the sponsor's number, name, phone and
 * e-mail when a sponsor row is given. Payment currency and amounts come from the payment packet
 * unless it carries exchange data, which replaces them. Compare orders lines by product index
 * ignoring case, then by reservation identity.
 */
using System;
using System.Windows.Forms;

namespace MelmeVex
{
    public class ReportResOpenRes
    {
        public DateTime date_reserved;
        public Int64 res_identity;
        public String res_number;
        public String client_name;
        public String client_phone;
        public String client_email;
        public String product_index;
        public String product_name;
        public String currency;
        public String text_amount;
        public String text_premium;
        public String sponsor_number;
        public String sponsor_name;
        public String sponsor_phone;
        public String sponsor_email;
        public String c_code;
        public Decimal pay_amount;
        public Decimal pay_net;

        public ReportResOpenRes()
        {
            date_reserved = new DateTime();
            res_identity = 0;
            res_number = String.Empty;
            client_name = String.Empty;
            client_phone = String.Empty;
            client_email = String.Empty;
            product_index = String.Empty;
            product_name = String.Empty;
            currency = String.Empty;
            text_amount = String.Empty;
            text_premium = String.Empty;
            sponsor_number = String.Empty;
            sponsor_name = String.Empty;
            sponsor_phone = String.Empty;
            sponsor_email = String.Empty;
            c_code = String.Empty;
            pay_amount = 0;
            pay_net = 0;
        }

        public ReportResOpenRes(
            Library.TableBasic t_res,
            Library.TableBasic t_sponsor)
        {
            date_reserved = t_res["DateReserved"].GetDateTime();
            res_identity = t_res["ResIdentity"].GetInt64();
            res_number = t_res["ResNumber"].GetString();
            // in 
            Library.Packet data_client = new Library.Packet();
            data_client.MarkupIn(t_res["DataPerson"].GetString(), "Packet");
            // The client name here is read only from ClientNameReverse, with no ClientReverse
            // alternative.
            client_name = data_client.GetString("ClientNameReverse");
            client_phone = data_client.GetString("ClientPhone");
            client_email = data_client.GetString("ClientEMail");
            // product 
            Library.Packet data_product = new Library.Packet();
            data_product.MarkupIn(t_res["DataProduct"].GetString(), "Packet");
            product_index = data_product.GetString("ProductIndex");
            product_name = data_product.GetString("ProductName");
            // in 
            Library.Packet data_in = new Library.Packet();
            // Amount and premium are kept as the packet's text values, not as parsed numbers.
            data_in.MarkupIn(t_res["DataIn"].GetString(), "Packet");
            currency = data_in.GetString("CurrencyCode");
            text_amount = data_in.GetString("TextAmount");
            text_premium = data_in.GetString("TextPremium");
            // sponsor 
            if (t_sponsor != null)
            {
                sponsor_number = t_sponsor["SponsorNumber"].GetString();
                sponsor_name = t_sponsor["Node"].GetString();
                sponsor_phone = t_sponsor["Phone"].GetString();
                sponsor_email = t_sponsor["EMail"].GetString();
            }
            else
            {
                sponsor_number = String.Empty;
                sponsor_name = String.Empty;
                sponsor_phone = String.Empty;
                sponsor_email = String.Empty;
            }
            // data 
            Library.Packet data = new Library.Packet();
            data.MarkupIn(t_res["DataPayment"].GetString(), "Packet");
            // Without exchange data, the payment currency is the reservation's input currency
            // code.
            c_code = currency;
            pay_amount = data.GetDecimal("Amount");
            pay_net = data.GetDecimal("Net");
            // exchange 
            if (data.TestValue("DataExchange"))
            {
                Library.Packet data_exch = data.GetPacket("DataExchange");
                c_code = data_exch.GetString("CodeIn");
                pay_amount = data_exch.GetDecimal("Amount");
                pay_net = data_exch.GetDecimal("Net");
            }
        }

        // order 
        public int Compare(ReportResOpenRes that)
        {
            int compare = String.Compare(product_index, that.product_index, true);
            if (compare == 0)
            {
                // Ties on product fall back to the reservation identity reduced to -1, 0 or 1, so
                // lower identities come first.
                compare = Math.Sign(res_identity - that.res_identity);
            }
            return compare;
        }
    }
}
