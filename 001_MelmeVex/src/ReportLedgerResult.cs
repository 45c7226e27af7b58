using System;
using System.Collections;

using DataNetCommon;

namespace MelmeVex
{
    // -------------------------------------------------------------------
    public class ReportLedgerResult
    {
        //
        // Members
        //
        public ArrayList list;

        //
        // Methods
        //
        public ReportLedgerResult()
        {
            list = new ArrayList();
        }

        /// <summary>
        /// Counts how many ledger lists were accumulated across all currencies, not how many ledger
        /// lines.
        /// </summary>
        public int count
        {
            get
            {
                int total = 0;
                int test1 = list.Count;
                for (int i = 0; i < test1; ++i)
                {
                    ReportLedgerCurrency currency =
                        (ReportLedgerCurrency)list[i];
                    total += currency.count;
                }
                return total;
            }
        }

        /// <summary>
        /// Merges a ledger list into its currency bucket, matched by code ignoring case. A new
        /// currency is inserted in code order.
        /// </summary>
        public void Accumulate(
            string currency,
            LedgerList ledger_list)
        {
            int test1 = list.Count;

            bool test2 = false;
            for (int i = 0; i < test1; ++i)
            {
                ReportLedgerCurrency tmp1 = (ReportLedgerCurrency)list[i];
                if (String.Compare(currency, tmp1.c_code, true) == 0)
                {
                    tmp1.Accumulate(ledger_list);
                    test2 = true;
                    break;
                }
            }

            if (!test2)
            {
                ReportLedgerCurrency tmp2 = new ReportLedgerCurrency(
                    currency);
                tmp2.Accumulate(ledger_list);
                int index = 0;
                for (; index < test1; ++index)
                {
                    if (tmp2.Compare((ReportLedgerCurrency)list[index]) < 0)
                    {
                        break;
                    }
                }
                list.Insert(index, tmp2);
            }
        }
    }

    // -------------------------------------------------------------------
    public class ReportLedgerCurrency
    {
        //
        // Members
        //
        public string c_code;
        public string c_name;

        public System.Globalization.NumberFormatInfo form_info;

        public MyLedger my_ledger;
        public int count;

        //
        // Methods
        //
        public ReportLedgerCurrency()
        {
            c_code = String.Empty;
            c_name = String.Empty;
            form_info = Library.TextForm.CurrencyInfoCurrent;
            my_ledger = new MyLedger();
            count = 0;
        }

        public ReportLedgerCurrency(
            string currency)
        {
            this.c_code = currency;
            this.c_name = Library.TextForm.GetCurrencyName(currency);
            this.form_info = Library.TextForm.GetCurrencyInfo(currency);
            this.my_ledger = new MyLedger();
            this.count = 0;
        }

        public int Compare(ReportLedgerCurrency that)
        {
            int test = String.Compare(this.c_code, that.c_code, true);
            return test;
        }

        /// <summary>
        /// Adds each line's amount into my_ledger by account and sub-account, then counts the whole
        /// list once, even when it is empty.
        /// </summary>
        public void Accumulate(LedgerList ledger_list)
        {
            foreach (LedgerItem item in ledger_list.list)
            {
                my_ledger.Accumulate(
                    item.my_number,
                    item.my_name,
                    item.sub_number,
                    item.sub_name,
                    item.amount);
            }
            ++this.count;
        }
    }
}
