/*
 * Holds one payment transaction line for a report, flattened from a contract row and a transaction
 * row. The table constructor copies policy and product fields from the contract, and amount, date,
 * method and clearing fields from the transaction. It reads card fields only when the method is
 * Credit, so for other methods they stay empty or at DateTime's default. Compare orders lines by
 * product index ignoring case, then by transaction identity. pay_detail turns the stored card
 * fields into one display string, and it is empty for every non-credit method.
 */
using System;
using System.Windows.Forms;

namespace MelmeVex
{
    public class ReportProcTrans
    {
        public String policy_number;
        public String product_index;
        public String product_name;
        public Int64 trans_identity;
        public String trans_number;
        public Decimal trans_amount;
        public DateTime date_created;
        public int pay_method;
        public String card_type;
        public String card_number;
        public DateTime card_date;
        public String card_name;
        public Library.Packet data_cardholder;
        public int cleared_state;
        public String cleared_number;
        public String cleared_reason;

        /// <summary>
        /// Leaves every string empty, every number zero and both dates at DateTime's default, and
        /// gives a fresh cardholder packet, so no reference field is null.
        /// </summary>
        public ReportProcTrans()
        {
            policy_number = String.Empty;
            product_index = String.Empty;
            product_name = String.Empty;
            trans_identity = 0;
            trans_number = String.Empty;
            trans_amount = 0;
            date_created = new DateTime();
            pay_method = 0;
            card_type = String.Empty;
            card_number = String.Empty;
            card_date = new DateTime();
            card_name = String.Empty;
            data_cardholder = new Library.Packet();
            cleared_state = 0;
            cleared_number = String.Empty;
            cleared_reason = String.Empty;
        }

        public ReportProcTrans(
            Library.TableBasic t_contract,
            Library.TableBasic t_trans)
        {
            // basic 
            policy_number = t_contract["PolicyNumber"].GetString();
            product_index = t_contract["ProductIndex"].GetString();
            product_name = t_contract["ProductName"].GetString();
            trans_identity = t_trans["TransIdentity"].GetInt64();
            trans_number = t_trans["TransNumber"].GetString();
            trans_amount = t_trans["Amount"].GetDecimal();
            date_created = t_trans["DateCreated"].GetDateTime();
            pay_method = t_trans["Method"].GetInt32();
            // card 
            card_type = String.Empty;
            card_number = String.Empty;
            card_date = new DateTime();
            card_name = String.Empty;
            switch (pay_method)
            {
                case (int)PaymentMethod.Credit:
                    card_type = t_trans["CardType"].GetString();
                    card_number = t_trans["CardNumber"].GetString();
                    card_date = t_trans["CardDateExpire"].GetDateTime();
                    card_name = t_trans["CardName"].GetString();
                    break;
                case (int)PaymentMethod.Cash:
                    break;
                case (int)PaymentMethod.Check:
                    break;
                case (int)PaymentMethod.Debit:
                    break;
            }
            // data 
            data_cardholder = new Library.Packet();
            // The cardholder packet is filled from the DataCardholder column whatever the payment
            // method is.
            data_cardholder.MarkupIn(t_trans["DataCardholder"].GetString(), "Packet");
            // clear 
            cleared_state = t_trans["ClearedState"].GetInt32();
            cleared_number = t_trans["ClearedNumber"].GetString();
            cleared_reason = t_trans["ClearedReason"].GetString();
        }

        // order 
        public int Compare(ReportProcTrans that)
        {
            int compare = String.Compare(product_index, that.product_index, true);
            if (compare == 0)
            {
                // Ties on product index fall back to the identity difference reduced to -1, 0 or
                // 1. For example, identities 105 and 102 give Sign(3) = 1, so 105 sorts after 102.
                compare = Math.Sign(trans_identity - that.trans_identity);
            }
            return compare;
        }

        // pay_detail 
        public String pay_detail
        {
            get
            {
                // Stays empty unless the method is Credit, so non-card transactions show a blank
                // detail.
                String s_result = String.Empty;
                switch (pay_method)
                {
                    case (int)PaymentMethod.Credit:
                        String type_x = card_type;
                        String name_x = Library.CreditCardNumber.GetTypeName(type_x);
                        String num_x = card_number;
                        // Credit detail is the card type's name from GetTypeName, then the number
                        // as formatted by CreditCardNumber.Display for that type, then the expiry
                        // as a two-digit month, a slash and a four-digit year.
                        s_result = name_x + " " +
                            Library.CreditCardNumber.Display(num_x, type_x) + " " +
                            card_date.ToString("MM/yyyy");
                        break;
                    case (int)PaymentMethod.Cash:
                        break;
                    case (int)PaymentMethod.Check:
                        break;
                    case (int)PaymentMethod.Debit:
                        break;
                }
                return s_result;
            }
        }
    }
}
