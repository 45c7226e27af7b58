/*
 * Groups sponsor alert lines under one cashier, identified by a table, a GUID and a name. Append
 * builds a ReportSponsorAlertContract from the sponsor, person, application and contract rows and
 * inserts it ordered by due date. Text gives a "Cashier:" header, and Compare orders cashiers by
 * name ignoring case.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace MelmeVex
{
    public class ReportSponsorAlertCashier
    {
        public String the_table;
        /// <summary>
        /// Can be empty; in that case ReportSponsorAlertResult matches cashiers by name instead of
        /// by GUID.
        /// </summary>
        public String the_guid;
        public String the_name;
        public ArrayList list;

        // constructor 
        public ReportSponsorAlertCashier()
        {
            the_table = String.Empty;
            the_guid = String.Empty;
            the_name = String.Empty;
            list = new ArrayList();
        }

        public ReportSponsorAlertCashier(
            String the_table,
            String the_guid,
            String the_name)
        {
            this.the_table = the_table;
            this.the_guid = the_guid;
            this.the_name = the_name;
            list = new ArrayList();
        }

        // total 
        public int TotalCount
        {
            get
            {
                return list.Count;
            }
        }

        // text 
        public String Text()
        {
            String h_user = the_name;
            // p1 
            String a_text = String.Empty;
            // An empty cashier name gives an empty header.
            if (h_user.Length > 0)
            {
                if (a_text.Length > 0)
                {
                    a_text += " - ";
                }
                a_text += "Cashier: " + h_user;
            }
            return a_text;
        }

        // sorting order 
        public int Compare(ReportSponsorAlertCashier that)
        {
            return String.Compare(the_name, that.the_name, true);
        }

        // append 
        public void Append(
            Library.TableBasic t_sponsor,
            Library.TableBasic t_person,
            Library.TableBasic t_app,
            Library.TableBasic t_contract,
            String r_path)
        {
            // rep 
            ReportSponsorAlertContract rcont = new ReportSponsorAlertContract(
                t_sponsor, t_person, t_app, t_contract, r_path);
            // find 
            int count = list.Count;
            int index = 0;
            // The insertion point is the first contract due after the new one, so contracts with
            // the same due date stay in arrival order.
            for (; index < count; index++)
            {
                if (rcont.Compare((ReportSponsorAlertContract)list[index]) < 0)
                {
                    break;
                }
            }
            list.Insert(index, rcont);
        }
    }
}
