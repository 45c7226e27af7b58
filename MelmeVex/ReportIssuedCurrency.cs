/*
 * Holds one currency group of the issued report: the currency code, its display name and number
 * format, and a list of per-user groups kept sorted by agent name. Append sends each contract to
 * the user group whose GUID matches, ignoring case, or else creates a new user group and inserts
 * it at its sorted position. Both totals walk the user groups and add up their contract counts and
 * benefit amounts, so they are recomputed on every read.
 */
using System;
using System.Collections;
using System.Globalization;
using Library;
using DataNetModule;
using DataNetCommon;

namespace MelmeVex
{
    /// <summary>
    /// This stores a currency within the result list stored in an 
    /// instance of ReportIssuedResult.
    /// </summary>
    public class ReportIssuedCurrency
    {
        //------------------------------------------------------------
        //   Variables
        //------------------------------------------------------------
        public String c_code;
        public String c_name;
        /// <summary>
        /// Holds the formatting rules for amounts in this currency; the parameterless constructor
        /// falls back to TextForm.CurrencyInfoCurrent.
        /// </summary>
        public NumberFormatInfo form_info;

        /// <summary>
        /// Holds ReportIssuedUser items in ascending agent-name order, an order that Append
        /// maintains.
        /// </summary>
        public ArrayList list;

        //============================================================
        //   ReportIssuedCurrency
        //============================================================
        public ReportIssuedCurrency()
        {
            this.c_code = String.Empty;
            this.c_name = String.Empty;
            this.form_info = TextForm.CurrencyInfoCurrent;

            this.list = new ArrayList();
        }

        //============================================================
        //   ReportIssuedCurrency
        //============================================================
        public ReportIssuedCurrency(String currency)
        {
            this.c_code = currency;
            this.c_name = TextForm.GetCurrencyName(currency);
            this.form_info = TextForm.GetCurrencyInfo(currency);

            this.list = new ArrayList();
        }

        //------------------------------------------------------------
        //   TotalCount
        //------------------------------------------------------------
        public int TotalCount
        {
            get
            {
                int result = 0;

                for (int i = 0, i_s = this.list.Count; i < i_s; i++)
                {
                    ReportIssuedUser u = (ReportIssuedUser)this.list[i];

                    result += u.TotalCount;
                }

                return result;
            }
        }

        //------------------------------------------------------------
        //   TotalBenefit
        //------------------------------------------------------------
        public Decimal TotalBenefit
        {
            get
            {
                Decimal result = new Decimal();

                for (int i = 0, i_s = this.list.Count; i < i_s; i++)
                {
                    ReportIssuedUser u = (ReportIssuedUser)this.list[i];

                    result += u.TotalBenefit;
                }

                return result;
            }
        }

        //============================================================
        //   Compare
        //============================================================
        public int Compare(ReportIssuedCurrency that)
        {
            // Compares codes ignoring case; ReportIssuedResult uses this to keep its currency list
            // sorted.
            return String.Compare(this.c_code, that.c_code, true);
        }

        //============================================================
        //   Append
        //============================================================
        public void Append(TableBasic t_user, TableBasic t_person,
            TableBasic t_app, TableBasic t_contract, String r_path)
        {
            String u_guid = t_user.MyGuid;

            bool f_existing = false;

            // The count is taken before any insert, so the sorted-insert loop below scans only the
            // groups that existed on entry.
            int us = this.list.Count;
            for (int i = 0; i < us; i++)
            {
                ReportIssuedUser ru = (ReportIssuedUser)this.list[i];

                // GUIDs are matched ignoring case, so a user never ends up with two groups whose
                // GUIDs differ only in letter case.
                if (String.Compare(u_guid, ru.guid, true) == 0)
                {
                    ru.Append(t_person, t_app, t_contract, r_path);
                    f_existing = true;
                    break;
                }
            }

            if (!f_existing)
            {
                ReportIssuedUser ru = new ReportIssuedUser(t_user);
                ru.Append(t_person, t_app, t_contract, r_path);

                // Finds the first group whose agent name sorts after the new one, and inserting
                // there keeps the list ordered. A name equal to existing ones goes after them, and
                // with an empty list n stays 0.
                int n = 0;
                for (; n < us; n++)
                {
                    if (ru.Compare((ReportIssuedUser)this.list[n]) < 0) break;
                }
                this.list.Insert(n, ru);
            }
        }
    }
}
