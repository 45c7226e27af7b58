/*
 * Groups rebate report lines for one currency, keeping one ReportRebateUser per user GUID in a
 * list ordered by agent name. Append looks up the user by GUID, ignoring case, and adds the rebate
 * to it. If there is no match, it creates the user, adds the rebate and inserts the user in sorted
 * position. TotalCount and TotalAmount sum over the users, so they cover every rebate appended so
 * far.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace MelmeVex
{
    public class ReportRebateCurrency
    {
        public String c_code;
        public String c_name;
        public System.Globalization.NumberFormatInfo form_info;
        public ArrayList list;

        // constructor 
        public ReportRebateCurrency()
        {
            c_code = String.Empty;
            c_name = String.Empty;
            // The empty instance takes the current currency format, while the coded constructor
            // looks up the name and format for its own code.
            form_info = Library.TextForm.CurrencyInfoCurrent;
            list = new ArrayList();
        }

        public ReportRebateCurrency(String currency)
        {
            c_code = currency;
            c_name = Library.TextForm.GetCurrencyName(currency);
            form_info = Library.TextForm.GetCurrencyInfo(currency);
            list = new ArrayList();
        }

        // total 
        public int TotalCount
        {
            get
            {
                int count = 0;
                for (int i = 0, icount = list.Count; i < icount; i++)
                {
                    ReportRebateUser ruser = (ReportRebateUser)list[i];
                    count += ruser.TotalCount;
                }
                return count;
            }
        }

        public Decimal TotalAmount
        {
            get
            {
                Decimal amount = 0;
                for (int i = 0, icount = list.Count; i < icount; i++)
                {
                    ReportRebateUser ruser = (ReportRebateUser)list[i];
                    amount += ruser.TotalAmount;
                }
                return amount;
            }
        }

        // order 
        public int Compare(ReportRebateCurrency that)
        {
            return String.Compare(c_code, that.c_code, true);
        }

        // append 
        public void Append(
            Library.TableBasic t_user,
            Library.TableBasic t_contract,
            Library.Packet data_rebate)
        {
            // guid 
            String s_guid = t_user.MyGuid;
            bool b_found = false;
            int count = list.Count;
            // A match stops the scan and adds to that entry, so each GUID has at most one user in
            // the list.
            for (int i = 0; i < count; i++)
            {
                ReportRebateUser ruser = (ReportRebateUser)list[i];
                if (String.Compare(s_guid, ruser.guid, true) == 0)
                {
                    ruser.Append(t_contract, data_rebate);
                    b_found = true;
                    break;
                }
            }
            if (!b_found)
            {
                ReportRebateUser ruser = new ReportRebateUser(t_user);
                ruser.Append(t_contract, data_rebate);
                // The insertion point is the first user whose agent name sorts after the new one,
                // so equal names go after existing ones. With users A and C and a new B, j stops
                // at 1.
                int j = 0;
                for (; j < count; j++)
                {
                    if (ruser.Compare((ReportRebateUser)list[j]) < 0)
                    {
                        break;
                    }
                }
                list.Insert(j, ruser);
            }
        }
    }
}
