/*
 * Top level of the issued report: groups contracts by currency code, and each currency holds its
 * own sorted user groups. Every Append first raises the report code, then finds or creates the
 * currency group and passes all the tables down. The call chain therefore runs result, currency,
 * user, contract, and TotalCount sums the counts of every currency group.
 */
using System;
using System.Collections;
using Library;
using DataNetModule;
using DataNetCommon;

namespace MelmeVex
{
    /// <summary>
    /// This stores the users and policies that were issued within a 
    /// given time frame.
    /// </summary>
    public class ReportIssuedResult
    {
        //------------------------------------------------------------
        //   Variables
        //------------------------------------------------------------
        public ReportMyInfo my_info;

        public ArrayList list;
        /// <summary>
        /// Report type code: 0 until something is appended, 1 while every appended user is
        /// my_info's own user, and 2 once any other user has been appended.
        /// </summary>
        public int report;

        //============================================================
        //   ReportIssuedResult
        //============================================================
        public ReportIssuedResult(ReportMyInfo my_info)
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
                    ReportIssuedCurrency c = (ReportIssuedCurrency)list[i];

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
            TableBasic t_app,
            TableBasic t_contract,
            String r_path)
        {
            // Update the report type code.

            if (String.Compare(my_info.my_guid, t_user.MyGuid, true)==0)
            {
                // Math.Max keeps the code from dropping. Appending another user and then my own
                // user leaves it at 2, while my own user and then another gives 1 and then 2.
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

            // Counted before the search, so the insert loop below compares only against the
            // currencies present on entry.
            int cs = this.list.Count;
            for (int i = 0; i < cs; i++)
            {
                ReportIssuedCurrency rc = (ReportIssuedCurrency)this.list[i];

                if (String.Compare(c_code, rc.c_code, true) == 0)
                {
                    rc.Append(t_user, t_person, t_app, t_contract, r_path);
                    f_existing = true;
                    break;
                }
            }

            // If not in the list, create it.

            if (!f_existing)
            {
                ReportIssuedCurrency rc = new ReportIssuedCurrency(c_code);
                rc.Append(t_user, t_person, t_app, t_contract, r_path);

                // Inserts in currency-code order, ignoring case. An equal code cannot reach this
                // point, because a matching code would have been found by the search above.
                int n = 0;
                for (; n < cs; n++)
                {
                    if (rc.Compare((ReportIssuedCurrency)this.list[n]) < 0) break;
                }
                this.list.Insert(n, rc);
            }
        }
    }
}
