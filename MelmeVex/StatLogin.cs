/*
 * Holds the date and venue of a login and copies them to and from the attributes of an XML
 * element. Revise finds the child element named by Element under a stats element, creating it if
 * none exists, clears it and writes the current values. Text formats both for display.
 */
namespace MelmeVex {
	using System;
	using System.Xml;
	using System.Windows.Forms;

	using Library;
	using DataNetModule;

	public class StatLogin {
		/// <summary>
		/// Revise uses this static name to look up the child element, so changing it changes which
		/// element is reused or created.
		/// </summary>
		public static string		Element = "LastLogin";

		public DateTime				date;
		public string				venue;

		////////////////////////////////////////
		//	A Constructor

		public StatLogin() {
			date = new DateTime(0);
			venue = string.Empty;
		}

		public StatLogin(DateTime date, string venue) {
			this.date = date;
			this.venue = venue;
		}

		////////////////////////////////////////
		//	Properties

		public string Text {
			get {
				string s = string.Empty;

				// Zero ticks means no date, and the text is then empty even when a venue is set.
				if (date.Ticks > 0) {
					// "g" gives the short date and short time in the current culture.
					s += date.ToString("g");
					if (venue.Length > 0) {
						s += " - " + venue;
					}
				}

				return s;
			}
		}

		////////////////////////////////////////
		//	Methods

		public void Pull(XmlElement e_login) {
			if (e_login.HasAttribute("Date")) {
				date = MyConvert.ToDateTime(e_login.GetAttribute("Date"));
			}
			if (e_login.HasAttribute("Venue")) {
				venue = e_login.GetAttribute("Venue");
			}
		}

		public void Push(XmlElement e_login) {
			e_login.SetAttribute("Date", MyConvert.ToString(date));
			e_login.SetAttribute("Venue", venue);
		}

		public void Revise(XmlElement e_stats) {
			// Fetch or Create
			XmlElement e_login = e_stats[Element];
			if (e_login == null) {
				// The new element is created by the stats element's own document, so it can be
				// appended there.
				e_login = e_stats.OwnerDocument.CreateElement(Element);
				e_stats.AppendChild(e_login);
			}

			// Update
			e_login.RemoveAll();
			Push(e_login);
		}
	}
}
