/*
 * Builds one flat report row for a lottery payment by copying values from a contract row and a
 * transaction row, falling back to defaults set by Reset for anything not read. The client name
 * and an optional currency exchange override are parsed from markup packets stored as strings in
 * those rows. Rows can be ordered by transaction identity through Compare.
 */
using System;
using System.Text;

using Library;

namespace MelmeVex
  {
  public class ReportLotteryTrans {
    public DateTime date_created;
    public long trans_identity;
    public string trans_number;
    public string policy_number;
    public string product_index;
    public string product_name;
    public string client_name;
    public string currency;					// CurrencyCode
    public string c_code;						// CodeIn (Net)
    public string lottery_number;
    public int pay_method;
      // Cash							= 0	
      // Check							= 1	
      // Internal Transfer	= 2	
      // Credit Card				= 3	
    public string pay_detail;				// CheckNumber or CardType:CardNumber
    public decimal pay_amount;			// Amount
    public decimal pay_net;					// Net

    /// <summary>
    /// Gives an empty row: empty strings, zero numbers and a zero-tick date.
    /// </summary>
    public ReportLotteryTrans() {
      Reset();
      }

    public ReportLotteryTrans(TableBasic t_contract, TableBasic t_trans) {
      // Reset runs first so pay_detail stays empty for payment methods the switch below does not
      // handle.
      Reset();
      this.date_created = t_trans["DateCreated"].GetDateTime();
      this.trans_identity = t_trans["TransIdentity"].GetInt64();
      this.trans_number = t_trans["TransNumber"].GetString();
      this.policy_number = t_contract["PolicyNumber"].GetString();
      this.product_index = t_contract["ProductIndex"].GetString();
      this.product_name = t_contract["ProductName"].GetString();
      Packet packet = new Packet();
      packet.MarkupIn(t_contract["DataPerson"].GetString(), "Packet");
      // Uses ClientReverse when the person packet has it and otherwise falls back to
      // ClientNameReverse.
      this.client_name = packet.TestValue("ClientReverse")
        ? packet.GetString("ClientReverse")
        : packet.GetString("ClientNameReverse")
        ;
      this.currency = t_contract["CurrencyCode"].GetString();
      // c_code starts as the contract currency and differs from it only when DataExchange
      // overrides it below.
      this.c_code = this.currency;
      this.lottery_number = t_trans["LotteryNumber"].GetString();
      this.pay_method = t_trans["Method"].GetInt32();
      switch (this.pay_method) {
        case (int)PaymentMethod.Check:
          this.pay_detail = t_trans["CheckNumber"].GetString();
          break;

        case (int)PaymentMethod.Credit:
          string card_type = t_trans["CardType"].GetString();
          string card_number = t_trans["CardNumber"].GetString();
          // The stored card number is not copied as it is; CreditCardNumber.Display builds the
          // text from the number and card type.
          this.pay_detail = CreditCardNumber.Display(card_number, card_type);
          break;
        }
      this.pay_amount = t_trans["Amount"].GetDecimal();
      this.pay_net = t_trans["Net"].GetDecimal();
      string data_exchange = t_trans["DataExchange"].GetString();
      // An empty DataExchange keeps the contract currency and the transaction Amount and Net;
      // currency itself is never replaced.
      if (data_exchange.Length > 0) {	// overwrites currency conversion
        Packet dexg = new Packet();
        dexg.MarkupIn(data_exchange, "Packet");
        this.c_code = dexg.GetString("CodeIn");
        this.pay_amount = dexg.GetDecimal("Amount");	// reverse pay amount
        this.pay_net = dexg.GetDecimal("Net");				// reverse pay net
        }
      }

    public int Compare(ReportLotteryTrans that) {
      // Orders by identity ascending, for example identity 5 against 9 gives -1, equal identities
      // give 0.
      return Math.Sign(this.trans_identity - that.trans_identity);		// identity
      }

    private void Reset() {
      date_created = new DateTime(0);
      trans_identity = 0;
      trans_number = String.Empty;
      policy_number = String.Empty;
      product_index = String.Empty;
      product_name = String.Empty;
      client_name = String.Empty;
      currency = String.Empty;
      c_code = String.Empty;
      lottery_number = String.Empty;
      pay_method = 0;
      pay_detail = String.Empty;
      pay_amount = 0;
      pay_net = 0;
      }
    }
  }
