/*
 * Holds one currency group of the loans report: the code, display name, number format, and a list
 * of ReportLoansUser groups sorted by agent name. Append sends each account to the user group
 * whose GUID matches ignoring case, or creates that group and inserts it at its sorted position.
 * TotalCount adds up the account counts of all the user groups.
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
    /// instance of ReportLoansResult.
    /// </summary>
    public class ReportLoansCurrency
    {
        //------------------------------------------------------------
        //   Variables
        //------------------------------------------------------------
        public String c_code;
        public String c_name;
        /// <summary>
        /// Holds the formatting for this currency; the parameterless constructor uses
        /// TextForm.CurrencyInfoCurrent instead.
        /// </summary>
        public NumberFormatInfo form_info;

        public ArrayList list;

        //============================================================
        //   ReportLoansCurrency
        //============================================================
        public ReportLoansCurrency()
        {
            this.c_code = String.Empty;
            this.c_name = String.Empty;
            this.form_info = TextForm.CurrencyInfoCurrent;

            this.list = new ArrayList();
        }

        //============================================================
        //   ReportLoansCurrency
        //============================================================
        public ReportLoansCurrency(String currency)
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
                    ReportLoansUser u = (ReportLoansUser)this.list[i];

                    result += u.TotalCount;
                }

                return result;
            }
        }

        //============================================================
        //   Compare
        //============================================================
        public int Compare(ReportLoansCurrency that)
        {
            // Compares codes ignoring case; ReportLoansResult uses this order when inserting
            // currency groups.
            return String.Compare(this.c_code, that.c_code, true);
        }

        //============================================================
        //   Append
        //============================================================
        public void Append(
            TableBasic t_user,
            TableBasic t_person,
            TableBasic t_contract,
            TableBasic t_account)
        {
            String u_guid = t_user.MyGuid;

            bool f_existing = false;

            // Captured before any insert, so the sorted-insert loop walks only the groups that
            // existed on entry.
            int us = this.list.Count;
            for (int i = 0; i < us; i++)
            {
                ReportLoansUser ru = (ReportLoansUser)this.list[i];

                // Matching GUIDs ignoring case keeps one group per user.
                if (String.Compare(u_guid, ru.guid, true) == 0)
                {
                    ru.Append(t_user, t_person, t_contract, t_account);
                    f_existing = true;
                    break;
                }
            }

            if (!f_existing)
            {
                ReportLoansUser ru = new ReportLoansUser(t_user);
                ru.Append(t_user, t_person, t_contract, t_account);

                // The new group goes before the first group whose agent name sorts after it. Equal
                // names go after the existing ones, and an empty list gives position 0.
                int n = 0;
                for (; n < us; n++)
                {
                    if (ru.Compare((ReportLoansUser)this.list[n]) < 0) break;
                }
                this.list.Insert(n, ru);
            }
        }
    }
}
