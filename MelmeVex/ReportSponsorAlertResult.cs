/*
 * Top level of the sponsor alert report: alert lines grouped by cashier, with cashiers kept sorted
 * by name. Append judges identity by GUID when one is given and by name otherwise, ignoring case
 * in both tests. It uses this first to set report: 1 for a match with my_info, 2 for anyone else,
 * never lowered. It then uses it to find the cashier entry. A matching cashier gets the contract;
 * otherwise a new cashier is created with it and inserted in name order. TotalCount sums contract
 * lines across cashiers.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace MelmeVex
{
    public class ReportSponsorAlertResult
    {
        public ReportMyInfo my_info;
        public ArrayList list;
        public int report;

        // constructor 
        public ReportSponsorAlertResult(ReportMyInfo my_info)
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
                    ReportSponsorAlertCashier rcash = (ReportSponsorAlertCashier)list[i];
                    count += rcash.TotalCount;
                }
                return count;
            }
        }

        // append 
        public void Append(
            String the_table,
            String the_guid,
            String the_name,
            Library.TableBasic t_sponsor,
            Library.TableBasic t_person,
            Library.TableBasic t_app,
            Library.TableBasic t_contract,
            String r_path)
        {
            // my-guid 
            bool b_guid = false;
            // An empty GUID switches the test to comparing the cashier name with my_info.my_name,
            // so rows without a GUID still count as my_info's when the name matches.
            if (the_guid.Length > 0)
            {
                if (String.Compare(my_info.my_guid, the_guid, true) == 0)
                {
                    b_guid = true;
                }
            }
            else
            {
                if (String.Compare(my_info.my_name, the_name, true) == 0)
                {
                    b_guid = true;
                }
            }
            if (b_guid)
            {
                report = Math.Max(report, 1);
            }
            else
            {
                report = Math.Max(report, 2);
            }
            // guid 
            bool b_found = false;
            int count = list.Count;
            for (int i = 0; i < count; i++)
            {
                ReportSponsorAlertCashier rcash = (ReportSponsorAlertCashier)list[i];
                // b_guid is reused here for each candidate cashier, after its earlier value has
                // already been folded into report.
                b_guid = false;
                if (the_guid.Length > 0)
                {
                    // The same GUID-or-name rule decides the match, so a row with an empty GUID
                    // joins any existing cashier of the same name.
                    if (String.Compare(rcash.the_guid, the_guid, true) == 0)
                    {
                        b_guid = true;
                    }
                }
                else
                {
                    if (String.Compare(rcash.the_name, the_name, true) == 0)
                    {
                        b_guid = true;
                    }
                }
                if (b_guid)
                {
                    rcash.Append(t_sponsor, t_person, t_app, t_contract, r_path);
                    b_found = true;
                    break;
                }
            }
            if (!b_found)
            {
                ReportSponsorAlertCashier rcash = new ReportSponsorAlertCashier(
                    the_table, the_guid, the_name);
                rcash.Append(t_sponsor, t_person, t_app, t_contract, r_path);
                int j = 0;
                for (; j < count; j++)
                {
                    if (rcash.Compare((ReportSponsorAlertCashier)list[j]) < 0)
                    {
                        break;
                    }
                }
                list.Insert(j, rcash);
            }
        }
    }
}
