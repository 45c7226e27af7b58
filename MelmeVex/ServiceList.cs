/*
 * Keeps ServiceItem entries sorted by name and can find one by code, with each item holding a
 * code, a name and an optional expiry date. The list re-sorts after every Add or SetAt and returns
 * the item's new index, and loading feeds each ServiceItem child of a ServiceList root through
 * Add. Saving writes each item inside a ServiceList root and collapses the text with
 * MyXMLText.Collapse. Text that cannot be read is ignored.
 */
namespace MelmeVex {
	using System;
	using System.Xml;
	using System.Collections;
	using System.Windows.Forms;

	using Library;
	using DataNetModule;

	public class ServiceItem {
		public string		code;
		public string		name;
		/// <summary>
		/// A value of zero ticks means no expiry date: MarkupOut leaves DateExpire out and MarkupIn
		/// sets zero when the attribute is missing.
		/// </summary>
		public DateTime		d_expire;

		////////////////////////////////////////
		//	A Constructor

		public ServiceItem() {
			code = string.Empty;
			name = string.Empty;
			d_expire = new DateTime(0);
		}

		////////////////////////////////////////
		//	MarkupIn

		public void MarkupIn(XmlElement e) {
			if (e.HasAttribute("Code")) {
				code = e.GetAttribute("Code");
			}
			if (e.HasAttribute("Name")) {
				name = e.GetAttribute("Name");
			}
			if (e.HasAttribute("DateExpire")) {
				d_expire = MyConvert.ToDateTime(e.GetAttribute("DateExpire"));
			} else {
				// Unlike Code and Name, a missing DateExpire resets the field rather than keeping
				// the old value.
				d_expire = new DateTime(0);
			}
		}

		public string MarkupOut() {
			string s = string.Empty;

			s += "<ServiceItem";
			s += " Code=\"" + MyXMLEscape.Out(code) + "\"";
			s += " Name=\"" + MyXMLEscape.Out(name) + "\"";
			if (d_expire.Ticks > 0) {
				s += " DateExpire=\"" + MyConvert.ToString(d_expire) + "\"";
			}
			s += " />";

			return s;
		}

		////////////////////////////////////////
		//	Compare

		public int Compare(ServiceItem that) {
			// Only the name is compared, with a case-sensitive, culture-sensitive string.Compare,
			// and the code is ignored. Items with equal names count as equal, so Sort keeps them
			// in their current order.
			int n = 0;

			n = string.Compare(this.name, that.name);

			return n;
		}
	}

	public class ServiceList {
		public ArrayList	list;

		////////////////////////////////////////
		//	A Constructor

		public ServiceList() {
			list = new ArrayList();
		}

		public ServiceList(string t) {
			list = new ArrayList();
			MarkupIn(t);
		}

		////////////////////////////////////////
		//	Properties

		public int Count {
			get { return list.Count; }
		}

		////////////////////////////////////////
		//	Methods

		public void Clear() {
			list.Clear();
		}

		public int Add(ServiceItem item) {
			int index = list.Add(item);
			// The new item is appended and then bubbled into name order, and the index returned is
			// its final place.
			index = Sort(index);
			return index;
		}
		public ServiceItem GetAt(int i) {
			ServiceItem item = (ServiceItem)list[i];
			return item;
		}
		public int SetAt(int i, ServiceItem item) {
			list[i] = item;
			// Sort moves the replaced item as its new name requires. Example: in [Alpha, Beta,
			// Gamma], renaming index 0 to Zed swaps it past Beta (i=1) and past Gamma (i=2), so
			// the method returns 2.
			i = Sort(i);
			return i;
		}

		public ServiceItem Find(string code) {
			ServiceItem serviceitem = null;
			// The list is ordered by name, not code, so this is a linear scan returning the first
			// case-insensitive match, or null.
			foreach (ServiceItem item in list) {
				if (string.Compare(item.code, code, true) == 0) {
					serviceitem = item;
					break;
				}
			}
			return serviceitem;
		}

		////////////////////////////////////////
		//	MarkupIn

		public void MarkupIn(string t) {
			// Empty text adds nothing. Errors are swallowed, and items read before the failure
			// stay.
			if (t.Length > 0) {
				try {
					XmlDocument d = new XmlDocument();
					d.LoadXml(t);
					MarkupIn(d);
				} catch {
				}
			}
		}

		public void MarkupIn(XmlDocument d) {
			XmlElement e_outer = d.DocumentElement;
			if (e_outer != null && string.Compare(e_outer.Name, "ServiceList", true) == 0) {
				for (int n1=0; n1<e_outer.ChildNodes.Count; n1++) {
					if (e_outer.ChildNodes[n1].NodeType == XmlNodeType.Element && string.Compare(e_outer.ChildNodes[n1].Name, "ServiceItem", true) == 0) {
						XmlElement e = (XmlElement)e_outer.ChildNodes[n1];
						ServiceItem item = new ServiceItem();
						item.MarkupIn(e);
						// Each Add re-sorts the whole list, so the loaded items end up in name
						// order whatever their order in the document.
						this.Add(item);
					}
				}
			}
		}

		public string MarkupOut() {
			string s = string.Empty;

			s += "<ServiceList>\r\n";

			int cs_list = list.Count;
			for (int n1=0; n1<cs_list; n1++) {
				ServiceItem item = (ServiceItem)list[n1];
				s += "\t" + item.MarkupOut() + "\r\n";
			}

			s += "</ServiceList>\r\n";

			return MyXMLText.Collapse(s);
		}
		
		////////////////////////////////////////
		//	Private Methods

		private int Sort(int i) {
			for (int n1=list.Count-1; n1>0; n1--) {
				for (int n2=0; n2<n1; n2++) {
					ServiceItem a = (ServiceItem)list[n2];
					ServiceItem b = (ServiceItem)list[n2+1];
					if (a.Compare(b) > 0) {
						list[n2] = b;
						list[n2+1] = a;
						if (i == n2) {
							i++;
						} else if (i == n2+1) {
							i--;
						}
					}
				}
			}
			return i;
		}
	}
}
