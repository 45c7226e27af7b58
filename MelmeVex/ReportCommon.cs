/*
 * Carries one person's identity and office contact details for reports, read from a table record,
 * compares them against a supplied number or name, and substitutes them into a template. A second
 * class keeps cashier entries in a list and looks them up by guid or, when no guid is given, by
 * name. Both lookups compare case-insensitively and prefer the identifier over the name.
 */
using System;
using System.Collections;
using Library;

namespace MelmeVex
{
	/* *********************************************
	 *                 ReportMyInfo
	 * ******************************************* */
	public class ReportMyInfo
	{
		// * class to manage data for almost any report
		public string my_table;			// table my data was read from
        public string my_guid;			// guid in the table
		public string my_number;		// ORGID or guid
		public string my_name;			// full name Last, First M.I.
		public string my_sig;			// guid to self in Cashier Profile, Signer Profile, User Profile
		public string my_office;		// name of office
		public string my_add_1;			// street address
		public string my_add_2;			// secondary address
		public string my_locale;		// City, State Zip
		public string my_phone;			// phone
		public string my_email;			// e-mail

		public ReportMyInfo()
		{
			my_table = System.String.Empty;
			my_guid = System.String.Empty;
            my_number = System.String.Empty;
            my_name = System.String.Empty;
			my_sig = System.String.Empty;
            my_office = System.String.Empty;
			my_add_1 = System.String.Empty;
			my_add_2 = System.String.Empty;
			my_locale = System.String.Empty;
			my_phone = System.String.Empty;
			my_email = System.String.Empty;
            
			// * assumes everything is blank as default state
		}

		/// <summary>
		/// Only records whose table name is UserProfile or Alias (compared case-insensitively) fill
		/// the detail fields. Any other table leaves everything except the table and guid empty.
		/// The format argument is not read here.
		/// </summary>
		public ReportMyInfo ( TableBasic t, int format )
		{
			// * get data from the current record
            my_table = ((Table)t).MyName;
			my_guid = t.MyGuid;
			my_number = System.String.Empty;
			my_name = System.String.Empty;
			my_sig = System.String.Empty;
			my_office = System.String.Empty;
			my_add_1 = System.String.Empty;
			my_add_2 = System.String.Empty;
			my_locale = System.String.Empty;
			my_phone = System.String.Empty;
			my_email = System.String.Empty;
            
			// A UserProfile record fills every field. The name is built from three name parts by
			// PersonName.NameFullReverse, and the locale line from city, state, country and zip by
			// AddressLocale.Assemble.
			if (String.Compare(((Table)t).MyName, "UserProfile", true) == 0 )
			{
                my_number = ((Table)t)["CompanyNumber"].GetString();

                string	first = ((Table)t)["NameFirst"].GetString();
                string	middle = ((Table)t)["NameMiddle"].GetString();
                string	last = ((Table)t)["NameLast"].GetString();
                my_name = PersonName.NameFullReverse(first, middle, last);

                my_sig = ((Table)t)["Node"].GetString();
				my_office = ((Table)t)["OfficeName"].GetString();
				my_add_1 = ((Table)t)["OfficeAddress"].GetString();
				my_add_2 = ((Table)t)["OfficeAddress2"].GetString();

                string city = ((Table)t)["OfficeCity"].GetString();
                string state = ((Table)t)["OfficeStateCode"].GetString();
                string country = ((Table)t)["OfficeCountry"].GetString();
                string zip = ((Table)t)["OfficeZip"].GetString();

                my_locale = AddressLocale.Assemble(city, state, country, zip);

				my_phone = ((Table)t)["OfficePhone"].GetString();
				my_email = ((Table)t)["OfficeEMail"].GetString();
			}
            
			// An Alias record sets only the name and signature, so my_number stays empty and
			// IsMatch falls back to comparing names.
			if (String.Compare(((Table)t).MyName, "Alias", true) == 0 )
			{
                string first = ((Table)t)["NameFirst"].GetString();
                string middle = ((Table)t)["NameMiddle"].GetString();
                string last = ((Table)t)["NameLast"].GetString();
                my_name = PersonName.NameFullReverse(first, middle, last);

                my_sig = ((Table)t)["Node"].GetString();
			}
		}
		
		/// <summary>
		/// The number decides the match only when both sides have one, and then the name is
		/// ignored. So numbers "A1" and "B2" give false even if the names agree. If either number
		/// is empty, say "" for an Alias record, the names are compared case-insensitively instead.
		/// </summary>
		public bool IsMatch ( string the_number, string the_name )
		{
			// * compare this data to passed data
			bool	match = false;
            
			if (my_number.Length > 0 && the_number.Length > 0 )
			{
				if (String.Compare(my_number, the_number, true) == 0 )
				{
					match = true;
				}
			}
			else if (String.Compare(my_name, the_name, true) == 0 )
			{
				match = true;
			}
            
			return match;
		}

		/// <summary>
		/// $MyName and $MySignature are always substituted, even when empty. Every other token is
		/// skipped when its value is empty.
		/// </summary>
		public void ToTemplate ( Library.Template layout )
		{
			// * load the data into a Template
			if (my_number.Length > 0 )
			{
				layout.SubToken("$MyNumber", my_number);
			}
			layout.SubToken("$MyName", my_name);
			layout.SubToken("$MySignature", my_sig);
            
			if (my_office.Length > 0 )
			{
				layout.SubToken("$MyOffice", my_office);
			}
            
			if (my_add_1.Length > 0 )
			{
				layout.SubToken("$MyAddLine1", my_add_1);
			}
            
			if (my_add_2.Length > 0 )
			{
				layout.SubToken("$MyAddLine2", my_add_2);
			}
            
			if (my_locale.Length > 0 )
			{
				layout.SubToken("$MyLocale", my_locale);
			}
            
			if (my_phone.Length > 0 )
			{
				layout.SubToken("$MyPhone", my_phone);
			}
            
			if (my_email.Length > 0 )
			{
				layout.SubToken("$MyEMail", my_email);
			}
		}
	}
	/* *********************************************
	 *               ReportCashierList
	 * ******************************************* */
	public class ReportCashierList
	{
		/// <summary>
		/// Holds ReportCashierItem objects, since Contains casts each entry to that type.
		/// </summary>
		public ArrayList	list;

		public ReportCashierList()
		{
			list = new ArrayList();
		}

		/// <summary>
		/// Returns true at the first item that matches. With a non-empty guid only guids are
		/// compared; with an empty guid only names are compared, both case-insensitively.
		/// </summary>
		public bool Contains ( string the_guid, string the_name )
		{
			// * searches the list to see if this cashierID is there
			bool	found = false;

			int j = list.Count;
			if (j > 0 )
			{
				for (int i = 0; i < j; i++ )
				{
					ReportCashierItem	item = (ReportCashierItem)list[i];
					bool	match = false;
					
					if (the_guid.Length > 0 )
					{
						if (String.Compare(item.the_guid, the_guid, true)== 0 )
						{
							match = true;
						}
					}
					else if (String.Compare(item.the_name, the_name, true) == 0 )
					{
						match = true;
					}

					if (match )
					{
						found = true;
						break;
					}
				}	// * end for
			}
			else
			{
				found = true;
			}
			
			return found;
		}
	}
}
