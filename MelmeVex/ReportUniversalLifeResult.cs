/*
 * Top level of the universal life report: contracts grouped by currency code. Append sets report
 * to 1 when the row's user GUID equals my_info.my_guid and to 2 otherwise, keeping the larger
 * value. It then passes every input unchanged to the group whose c_code matches, or to a new group
 * inserted at the position its Compare picks. Count sums the groups' Count values.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace MelmeVex
{
    public class ReportUniversalLifeResult
    {
        public ReportMyInfo my_info;
        public ArrayList list;
        /// <summary>
        /// 0 before any Append, and afterwards the higher of 1 or 2 seen so far.
        /// </summary>
        public int report;

        // constructor 
        public ReportUniversalLifeResult(ReportMyInfo my_info)
        {
            this.my_info = my_info;
            list = new ArrayList();
            report = 0;
        }

        // count 
        public int Count
        {
            get
            {
                int count = 0;
                for (int i = 0, icount = list.Count; i < icount; i++)
                {
                    ReportUniversalLifeCurrency rcurr =
                        (ReportUniversalLifeCurrency)list[i];
                    count += rcurr.Count;
                }
                return count;
            }
        }

        // append 
        public void Append(
            UtilityStore store,
            RateBook r_book,
            Library.TableBasic t_user,
            Library.TableBasic t_person,
            Library.TableBasic t_ill,
            Library.TableBasic t_app,
            Library.TableBasic t_contract,
            Library.BasicTreeData my_data,
            String r_path,
            DateTime d_from,
            DateTime d_thru,
            DateTime d_to,
            int format)
        {
            if (String.Compare(my_info.my_guid, t_user.MyGuid, true) == 0)
            {
                report = Math.Max(report, 1);
            }
            else
            {
                report = Math.Max(report, 2);
            }
            // curr 
            String s_curr = t_contract["CurrencyCode"].GetString();
            bool b_found = false;
            int count = list.Count;
            for (int i = 0; i < count; i++)
            {
                ReportUniversalLifeCurrency rcurr =
                    (ReportUniversalLifeCurrency)list[i];
                if (String.Compare(s_curr, rcurr.c_code, true) == 0)
                {
                    // The store, rate book, rows, tree data, path, the three dates and format all
                    // pass straight through; this class only does the grouping.
                    rcurr.Append(
                        store, r_book, t_user, t_person, t_ill, t_app, t_contract,
                        my_data, r_path, d_from, d_thru, d_to, format);
                    b_found = true;
                    break;
                }
            }
            if (!b_found)
            {
                ReportUniversalLifeCurrency rcurr = new ReportUniversalLifeCurrency(s_curr);
                rcurr.Append(
                    store, r_book, t_user, t_person, t_ill, t_app, t_contract,
                    my_data, r_path, d_from, d_thru, d_to, format);
                int j = 0;
                // The new group goes before the first existing group it compares less than, so the
                // list keeps whatever order ReportUniversalLifeCurrency.Compare defines.
                for (; j < count; j++)
                {
                    if (rcurr.Compare((ReportUniversalLifeCurrency)list[j]) < 0)
                    {
                        break;
                    }
                }
                list.Insert(j, rcurr);
            }
        }
    }
}
