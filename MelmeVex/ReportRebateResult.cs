/*
 * Top level of the rebate report: rebate lines grouped by currency code, with each currency group
 * kept sorted by code and holding its users. Append raises report to 1 when the row's user GUID
 * equals my_info.my_guid and to 2 otherwise, never lowering it. It then routes the row to the
 * matching currency group, or creates one and inserts it in sorted position. TotalCount sums
 * rebate lines over all currencies.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace MelmeVex
{
    public class ReportRebateResult
    {
        public ReportMyInfo my_info;
        public ArrayList list;

        // constructor 
        public ReportRebateResult(ReportMyInfo my_info)
        {
            this.my_info = my_info;
            list = new ArrayList();
            // report is 0 until the first Append, and after that it is at least 1.
            report = 0;
        }

        // total 
        public int TotalCount
        {
            get
            {
                int count = 0;
                for (int i = 0, icount = list.Count; i < icount; i++)
                {
                    ReportRebateCurrency rcurr = (ReportRebateCurrency)list[i];
                    count += rcurr.TotalCount;
                }
                return count;
            }
        }

        // report 
        public int report;

        // append 
        public void Append(
            Library.TableBasic t_user,
            Library.TableBasic t_contract,
            Library.Packet data_rebate)
        {
            if (String.Compare(my_info.my_guid, t_user.MyGuid, true) == 0)
            {
                // Because of Math.Max, once any other user's row has set 2, later rows for
                // my_info's user cannot bring it back to 1.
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
                ReportRebateCurrency rcurr = (ReportRebateCurrency)list[i];
                if (String.Compare(s_curr, rcurr.c_code, true) == 0)
                {
                    rcurr.Append(t_user, t_contract, data_rebate);
                    b_found = true;
                    break;
                }
            }
            if (!b_found)
            {
                ReportRebateCurrency rcurr = new ReportRebateCurrency(s_curr);
                rcurr.Append(t_user, t_contract, data_rebate);
                int j = 0;
                for (; j < count; j++)
                {
                    if (rcurr.Compare((ReportRebateCurrency)list[j]) < 0)
                    {
                        break;
                    }
                }
                list.Insert(j, rcurr);
            }
        }
    }
}
