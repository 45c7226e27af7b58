/*
 * Groups processed transactions by currency. ReportProcResult reads CurrencyCode from the contract
 * row, finds or creates the matching ReportProcCurrency (kept ordered by code, case-insensitive),
 * and that currency inserts a ReportProcTrans in sorted position. Currency totals are recomputed
 * on each read: TotalAmount sums every transaction, while TotalPending, TotalApproved and
 * TotalDeclined sum only those whose cleared_state equals that ClearedState value.
 */
using System;
using System.Collections;
using System.Globalization;

using Library;

namespace MelmeVex
{
    // -------------------------------------------------------------------
    public class ReportProcResult
    {
        //
        // Members
        //
        public ArrayList list;
        
        //
        // Methods
        //
        public ReportProcResult()
        {
            this.list = new ArrayList();
        }

        /// <summary>
        /// Adds up the transaction counts of all currencies; an empty result gives 0.
        /// </summary>
        public int TotalCount
        {
            get
            {
                int total = 0;
                int list_count = list.Count;
                for (int i = 0; i < list_count; ++i)
                {
                    ReportProcCurrency currency =
                        (ReportProcCurrency)list[i];
                    total += currency.TotalCount;
                }
                return total;
            }
        }

        public void Append(
            TableBasic t_contract,
            TableBasic t_trans)
        {
            bool found = false;
            // The currency comes only from the contract row, and a null t_contract is dereferenced
            // directly.
            string codeCurrency = t_contract["CurrencyCode"].GetString();
            int list_count = list.Count;
            for (int i = 0; i < list_count; ++i)
            {
                ReportProcCurrency currency = (ReportProcCurrency)list[i];
                if (String.Compare(codeCurrency, currency.c_code, true) == 0)
                {
                    currency.Append(
                        t_contract, t_trans);
                    found = true;
                    break;
                }
            }
            if (!found)
            {
                ReportProcCurrency new_currency = new ReportProcCurrency(
                    codeCurrency);
                new_currency.Append(
                    t_contract, t_trans);
                // The new currency goes before the first code that sorts after it, so [EUR, USD]
                // plus CAD gives index 0.
                int index = 0;
                for (; index < list_count; ++index)
                {
                    if (new_currency.Compare((ReportProcCurrency)list[index]) < 0)
                    {
                        break;
                    }
                }
                list.Insert(index, new_currency);
            }
        }
    }

    // -------------------------------------------------------------------
    public class ReportProcCurrency
    {
        //
        // Members
        //
        public string c_code;
        public string c_name;

        public NumberFormatInfo form_info;

        public ArrayList list;

        //
        // Methods
        //
        public ReportProcCurrency()
        {
            this.c_code = String.Empty;
            this.c_name = String.Empty;
            this.form_info = TextForm.CurrencyInfoCurrent;
            this.list = new ArrayList();
        }

        public ReportProcCurrency(string currency)
        {
            this.c_code = currency;
            this.c_name = TextForm.GetCurrencyName(currency);
            this.form_info = TextForm.GetCurrencyInfo(currency);
            this.list = new ArrayList();
        }

        public int TotalCount
        {
            get
            {
                return list.Count;
            }
        }

        /// <summary>
        /// Sums trans_amount over every transaction, whatever its cleared state.
        /// </summary>
        public decimal TotalAmount
        {
            get
            {
                decimal total = (decimal)0;
                int list_count = list.Count;
                for (int i = 0; i < list_count; ++i)
                {
                    ReportProcTrans trans =
                        (ReportProcTrans)list[i];
                    total += trans.trans_amount;
                }
                return total;
            }
        }

        /// <summary>
        /// Counts only Pending transactions. A transaction in any state other than the three
        /// filtered ones counts only in TotalAmount, so these totals need not add up to it: amounts
        /// 10 Pending, 20 Approved and 5 in another state give a TotalAmount of 35 but 10 + 20 + 0
        /// here.
        /// </summary>
        public decimal TotalPending
        {
            get
            {
                decimal total = (decimal)0;
                int list_count = list.Count;
                for (int i = 0; i < list_count; ++i)
                {
                    ReportProcTrans trans =
                        (ReportProcTrans)list[i];
                    if (trans.cleared_state == (int)ClearedState.Pending)
                    {
                        total += trans.trans_amount;
                    }
                }
                return total;
            }
        }

        public decimal TotalApproved
        {
            get
            {
                decimal total = (decimal)0;
                int list_count = list.Count;
                for (int i = 0; i < list_count; ++i)
                {
                    ReportProcTrans trans =
                        (ReportProcTrans)list[i];
                    if (trans.cleared_state == (int)ClearedState.Approved)
                    {
                        total += trans.trans_amount;
                    }
                }
                return total;
            }
        }

        public decimal TotalDeclined
        {
            get
            {
                decimal total = (decimal)0;
                int list_count = list.Count;
                for (int i = 0; i < list_count; ++i)
                {
                    ReportProcTrans trans =
                        (ReportProcTrans)list[i];
                    if (trans.cleared_state == (int)ClearedState.Declined)
                    {
                        total += trans.trans_amount;
                    }
                }
                return total;
            }
        }

        /// <summary>
        /// Compares the codes case-insensitively, matching the grouping test in
        /// ReportProcResult.Append.
        /// </summary>
        public int Compare(ReportProcCurrency that)
        {
            return String.Compare(this.c_code, that.c_code, true);
        }

        /// <summary>
        /// Inserts the new transaction before the first one that sorts after it under
        /// ReportProcTrans.Compare, so equal entries stay in arrival order.
        /// </summary>
        public void Append(
            TableBasic t_contract,
            TableBasic t_trans)
        {
            ReportProcTrans trans = new ReportProcTrans(
                t_contract, t_trans);
            int list_count = list.Count;
            int i = 0;
            for (; i < list_count; ++i)
            {
                if (trans.Compare((ReportProcTrans)list[i]) < 0)
                {
                    break;
                }
            }
            list.Insert(i, trans);
        }
    }
}
