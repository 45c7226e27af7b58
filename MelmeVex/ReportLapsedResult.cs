/*
 * Top level of the lapsed report: groups contracts by currency code in the same way as the issued
 * report, with each currency handing its work to ReportLapsedCurrency. Append raises the report
 * code, then finds the currency group ignoring case, or creates one and inserts it in code order.
 * TotalCount sums the counts of the currency groups.
 */
using System;
using System.Collections;
using Library;
using DataNetModule;
using DataNetCommon;

namespace MelmeVex
{
	/// <summary>
	/// This stores the users and policies that, within a given date 
	/// range, have been either voided or are pending to have become
	/// voided.
	/// </summary>
	public class ReportLapsedResult
	{
        //------------------------------------------------------------
		//   Variables
		//------------------------------------------------------------
        public ReportMyInfo my_info;

		public ArrayList list;
        /// <summary>
        /// The code is 0 before any Append, 1 while only my_info's own user has been appended, and
        /// 2 once any other user has been.
        /// </summary>
        public int report;

        //============================================================
        //   ReportLapsedResult
        //============================================================
        public ReportLapsedResult(ReportMyInfo my_info)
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
                    ReportLapsedCurrency c = (ReportLapsedCurrency)list[i];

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
                // Math.Max keeps the code from falling back from 2 to 1 when my own user appears
                // after another user.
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

			// Taken before the search, so the sorted-insert loop covers only the groups present on
			// entry.
			int cs = this.list.Count;
			for (int i = 0; i < cs; i++)
			{
				ReportLapsedCurrency rc = (ReportLapsedCurrency)this.list[i];
				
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
			    ReportLapsedCurrency rc = new ReportLapsedCurrency(c_code);
				rc.Append(t_user, t_person, t_app, t_contract, r_path);

				// The first currency whose code sorts after the new one gives the insert point; on
				// an empty list n stays 0.
				int n = 0;
				for (; n < cs; n++)
				{
					if (rc.Compare((ReportLapsedCurrency)this.list[n]) < 0) break;
				}
				this.list.Insert(n, rc);
			}
        }
    }
}
