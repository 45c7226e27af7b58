/*
 * Top level of the open reservation report: lines grouped by user GUID, with users kept sorted by
 * agent name. Append first raises report to 1 when the row's user GUID equals my_info.my_guid and
 * to 2 otherwise, never lowering it. It then adds the reservation to the matching user, or creates
 * that user and inserts it in sorted position. TotalCount sums reservation lines over all users.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace MelmeVex
{
    public class ReportResOpenResult
    {
        public ReportMyInfo my_info;
        public ArrayList list;
        /// <summary>
        /// Holds 0 until the first Append, 1 while only rows for my_info's GUID have arrived, and 2
        /// once any other user's row arrives.
        /// </summary>
        public int report;

        // constructor 
        public ReportResOpenResult(ReportMyInfo my_info)
        {
            this.my_info = my_info;
            list = new ArrayList();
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
                    ReportResOpenUser ruser = (ReportResOpenUser)list[i];
                    count += ruser.TotalCount;
                }
                return count;
            }
        }

        // append 
        public void Append(
            Library.TableBasic t_user,
            Library.TableBasic t_res,
            Library.TableBasic t_sponsor)
        {
            if (String.Compare(my_info.my_guid, t_user.MyGuid, true) == 0)
            {
                report = Math.Max(report, 1);
            }
            else
            {
                report = Math.Max(report, 2);
            }
            // guid 
            String s_guid = t_user.MyGuid;
            bool b_found = false;
            int count = list.Count;
            for (int i = 0; i < count; i++)
            {
                ReportResOpenUser ruser = (ReportResOpenUser)list[i];
                if (String.Compare(s_guid, ruser.guid, true) == 0)
                {
                    ruser.Append(t_res, t_sponsor);
                    b_found = true;
                    break;
                }
            }
            if (!b_found)
            {
                ReportResOpenUser ruser = new ReportResOpenUser(t_user);
                ruser.Append(t_res, t_sponsor);
                // The new user goes before the first existing one it compares less than, which
                // keeps the list ordered by agent name.
                int j = 0;
                for (; j < count; j++)
                {
                    if (ruser.Compare((ReportResOpenUser)list[j]) < 0)
                    {
                        break;
                    }
                }
                list.Insert(j, ruser);
            }
        }
    }
}
