/*
 * Holds one reseller's identity and office details plus that reseller's open reservation lines.
 * The table constructor copies the user row. Append builds a ReportResOpenRes from each
 * reservation and sponsor row and inserts it in sorted position, and TotalCount is the number of
 * lines held. Text joins the reseller name and number, office address, phone and e-mail into one
 * header line labelled "Reseller:", skipping empty parts. Compare orders resellers by agent_name
 * ignoring case.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace MelmeVex
{
    public class ReportResOpenUser
    {
        // data 
        public String guid;
        public String agent_number;
        public String agent_name;
        public String agency_name;
        public String agency_line_1;
        public String agency_line_2;
        public String agency_city;
        public String agency_state;
        public String agency_country;
        public String agency_zip;
        public String agency_phone;
        public String agency_email;
        // list 
        public ArrayList list;

        // constructor 
        public ReportResOpenUser()
        {
            guid = String.Empty;
            agent_number = String.Empty;
            agent_name = String.Empty;
            agency_name = String.Empty;
            agency_line_1 = String.Empty;
            agency_line_2 = String.Empty;
            agency_city = String.Empty;
            agency_state = String.Empty;
            agency_country = String.Empty;
            agency_zip = String.Empty;
            agency_phone = String.Empty;
            agency_email = String.Empty;
            list = new ArrayList();
        }

        public ReportResOpenUser(Library.TableBasic t_user)
        {
            guid = t_user.MyGuid;
            agent_number = t_user["CompanyNumber"].GetString();
            String i_first = t_user["NameFirst"].GetString();
            String i_middle = t_user["NameMiddle"].GetString();
            String i_last = t_user["NameLast"].GetString();
            // Built by PersonName.NameFullReverse from the first, middle and last name columns; it
            // is also the sort key in Compare.
            agent_name = Library.PersonName.NameFullReverse(i_first, i_middle, i_last);
            agency_name = t_user["OfficeName"].GetString();
            agency_line_1 = t_user["OfficeAddress"].GetString();
            agency_line_2 = t_user["OfficeAddress2"].GetString();
            agency_city = t_user["OfficeCity"].GetString();
            agency_state = t_user["OfficeStateCode"].GetString();
            agency_country = t_user["OfficeCountry"].GetString();
            agency_zip = t_user["OfficeZip"].GetString();
            agency_phone = t_user["OfficePhone"].GetString();
            agency_email = t_user["OfficeEMail"].GetString();
            list = new ArrayList();
        }

        // total 
        public int TotalCount
        {
            get
            {
                // Each Append adds exactly one line, so this is the reservation count for the
                // reseller.
                return list.Count;
            }
        }

        // text 
        public String Text(int format)
        {
            // Name and number are joined with " - ", or whichever one is non-empty stands alone; a
            // number with no name gives just the number.
            String h_agent = agent_name;
            if (agent_number.Length > 0)
            {
                if (h_agent.Length > 0)
                {
                    h_agent += " - ";
                }
                h_agent += agent_number;
            }
            String h_agency = agency_name;
            String h_address = Library.AddressMultiline.Assemble(
                agency_line_1, agency_line_2);
            String h_locale = String.Empty;
            h_locale = Library.AddressLocale.Assemble(
                agency_city, agency_state, agency_country, agency_zip);
            // Address and locale get a ", " only after existing text, so an empty office name and
            // address with a locale of "City" yields just "City".
            if (h_address.Length > 0)
            {
                if (h_agency.Length > 0) h_agency += ", ";
                h_agency += h_address;
            }
            if (h_locale.Length > 0)
            {
                if (h_agency.Length > 0) h_agency += ", ";
                h_agency += h_locale;
            }
            String h_phone = agency_phone;
            String h_email = agency_email;
            // p1 
            String a_text = String.Empty;
            // Parts are emitted in a fixed order, each with its label and separated by " - ". When
            // every part is empty the result is an empty string.
            if (h_agent.Length > 0)
            {
                if (a_text.Length > 0) a_text += " - ";
                a_text += "Reseller: " + h_agent;
            }
            if (h_agency.Length > 0)
            {
                if (a_text.Length > 0) a_text += " - ";
                a_text += "Address: " + h_agency;
            }
            if (h_phone.Length > 0)
            {
                if (a_text.Length > 0) a_text += " - ";
                a_text += "Phone: " + h_phone;
            }
            if (h_email.Length > 0)
            {
                if (a_text.Length > 0) a_text += " - ";
                a_text += "E-Mail: " + h_email;
            }
            return a_text;
        }

        // sorting order 
        public int Compare(ReportResOpenUser that)
        {
            return String.Compare(agent_name, that.agent_name, true);
        }

        // append 
        public void Append(
            Library.TableBasic t_res,
            Library.TableBasic t_sponsor)
        {
            // appl 
            ReportResOpenRes ores = new ReportResOpenRes(t_res, t_sponsor);
            // find 
            int count = list.Count;
            int index = 0;
            // The scan stops at the first line that sorts after the new one, so lines equal on
            // product and identity stay in arrival order.
            for (; index < count; index++)
            {
                if (ores.Compare((ReportResOpenRes)list[index]) < 0)
                {
                    break;
                }
            }
            list.Insert(index, ores);
        }
    }
}
