/*
 * Totals ledger lists by currency. ReportLedgerResult keeps one ReportLedgerCurrency per code,
 * ordered by code, and each currency folds every LedgerItem of a list into its own MyLedger
 * through MyLedger.Accumulate. The count fields count the lists that were accumulated, not the
 * items in them.
 */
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
        /// Adds up the per-currency list counts. Two lists for USD and one for EUR give 3, however
        /// many items those lists hold.
        /// </summary>
        public int count
        {
            get
            {
                int total = 0;
                int list_count = list.Count;
                for (int i = 0; i < list_count; ++i)
                {
                    ReportLedgerCurrency currency =
                        (ReportLedgerCurrency)list[i];
                    total += currency.count;
                }
                return total;
            }
        }

        /// <summary>
        /// Finds the currency whose code matches case-insensitively, or creates one and inserts it
        /// before the first code that sorts after it, and then accumulates the whole list into it.
        /// </summary>
        public void Accumulate(
            string currency,
            LedgerList ledger_list)
        {
            int list_count = list.Count;

            bool found = false;
            for (int i = 0; i < list_count; ++i)
            {
                ReportLedgerCurrency ledger_currency = (ReportLedgerCurrency)list[i];
                if (String.Compare(currency, ledger_currency.c_code, true) == 0)
                {
                    ledger_currency.Accumulate(ledger_list);
                    found = true;
                    break;
                }
            }

            if (!found)
            {
                ReportLedgerCurrency new_ledger_currency = new ReportLedgerCurrency(
                    currency);
                new_ledger_currency.Accumulate(ledger_list);
                int index = 0;
                for (; index < list_count; ++index)
                {
                    if (new_ledger_currency.Compare((ReportLedgerCurrency)list[index]) < 0)
                    {
                        break;
                    }
                }
                list.Insert(index, new_ledger_currency);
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
        /// <summary>
        /// Goes up by one for each Accumulate call, even when the list is empty.
        /// </summary>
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
            return String.Compare(this.c_code, that.c_code, true);
        }

        /// <summary>
        /// Passes each item's numbers, names and amount to my_ledger, then counts the list once.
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
