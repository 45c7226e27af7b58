/*
 * Top level of the loans report: groups loan accounts by contract currency, and each currency
 * holds its sorted user groups, so Append passes rows down through currency, user and account.
 * Before routing a row, Append raises the report code according to whether the row's user is
 * my_info's own user. TotalCount is the number of accounts across every currency group.
 */
using System;
using System.Collections;
using Library;
using DataNetModule;
using DataNetCommon;

namespace MelmeVex
{
    /// <summary>
    /// This stores the users and loan accounts, grouped by currency.
    /// </summary>
    public class ReportLoansResult
    {
        //------------------------------------------------------------
        //   Variables
        //------------------------------------------------------------
        public ReportMyInfo my_info;

        public ArrayList list;
        /// <summary>
        /// The code is 0 until the first Append, 1 while only my own user has appeared, and 2 as
        /// soon as any other user appears.
        /// </summary>
        public int report;

        //============================================================
        //   ReportLoansResult
        //============================================================
        public ReportLoansResult(ReportMyInfo my_info)
        {
            this.my_info = my_info;
            this.list = new ArrayList();
            this.report = 0;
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
                    ReportLoansCurrency c = (ReportLoansCurrency)list[i];

                    result += c.TotalCount;
                }

                return result;
            }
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
            // Update the report type code.

            if (String.Compare(my_info.my_guid, t_user.MyGuid, true)==0)
            {
                // Math.Max lets the code only rise, so a row for my own user that follows another
                // user's row leaves it at 2.
                this.report = Math.Max(this.report, 1);
            }
            else
            {
                this.report = Math.Max(this.report, 2);
            }

            // Determine whether the given currency is already in the 
            // list.

            String c_code = t_contract["CurrencyCode"].GetString();
            bool f_existing = false;

            // Counted before the search; the insert loop relies on this count covering only the
            // groups that already exist.
            int cs = this.list.Count;
            for (int i = 0; i < cs; i++)
            {
                ReportLoansCurrency rc = (ReportLoansCurrency)this.list[i];

                if (String.Compare(c_code, rc.c_code, true) == 0)
                {
                    rc.Append(t_user, t_person, t_contract, t_account);
                    f_existing = true;
                    break;
                }
            }

            // If not in the list, create it.

            if (!f_existing)
            {
                ReportLoansCurrency rc = new ReportLoansCurrency(c_code);
                rc.Append(t_user, t_person, t_contract, t_account);

                // The new group is inserted before the first group whose code sorts after it,
                // ignoring case. No equal code can reach this point, because a match would have
                // been handled by the search above.
                int n = 0;
                for (; n < cs; n++)
                {
                    if (rc.Compare((ReportLoansCurrency)this.list[n]) < 0) break;
                }
                this.list.Insert(n, rc);
            }
        }
    }
}
