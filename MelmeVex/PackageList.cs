/*
 * Models a list of named packages, each holding services that carry a code and a period of days,
 * months and years, and converts the whole tree to and from XML. Loading starts at a PackageList
 * root, builds one PackageItem for each PackageItem child and one PackageService for each
 * PackageService grandchild, and appends them in document order with no sorting. Saving works the
 * other way: each level builds its own element text, and only the outer text goes through
 * MyXMLText.Collapse.
 */
namespace MelmeVex {
	using System.Xml;
	using System.Collections;
	using System.Windows.Forms;

	using Library;
	using DataNetModule;

	public class PackageService {
		/// <summary>
		/// Find in PackageItem matches this code without regard to case.
		/// </summary>
		public string		code;
		/// <summary>
		/// The three periods are written only when above zero, so a zero or negative value is
		/// dropped on output and reads back as the initial 0.
		/// </summary>
		public int			days;
		public int			months;
		public int			years;

		////////////////////////////////////////
		//	A Constructor

		public PackageService() {
			code = string.Empty;
			days = 0;
			months = 0;
			years = 0;
		}

		////////////////////////////////////////
		//	MarkupIn

		public void MarkupIn(XmlElement e) {
			// A missing attribute leaves the field as it was, so reading into a used object keeps
			// its old values for attributes the element lacks.
			if (e.HasAttribute("Code")) {
				code = e.GetAttribute("Code");
			}
			if (e.HasAttribute("Days")) {
				days = MyConvert.ToInt32(e.GetAttribute("Days"));
			}
			if (e.HasAttribute("Months")) {
				months = MyConvert.ToInt32(e.GetAttribute("Months"));
			}
			if (e.HasAttribute("Years")) {
				years = MyConvert.ToInt32(e.GetAttribute("Years"));
			}
		}

		public string MarkupOut() {
			string s = string.Empty;

			s += "<PackageService";
			// Code is always written, even when it is empty, and is escaped so that quotes and
			// markup characters keep the attribute well formed.
			s += " Code=\"" + MyXMLEscape.Out(code) + "\"";
			// Example: days 0, months 6 and years 1 produce <PackageService Code="X" Months="6"
			// Years="1" />.
			if (days > 0) {
				s += " Days=\"" + MyConvert.ToString(days) + "\"";
			}
			if (months > 0) {
				s += " Months=\"" + MyConvert.ToString(months) + "\"";
			}
			if (years > 0) {
				s += " Years=\"" + MyConvert.ToString(years) + "\"";
			}
			s += " />";

			return s;
		}
	}

	public class PackageItem {
		public string			name;
		/// <summary>
		/// Services stay in insertion order; nothing here sorts them.
		/// </summary>
		public ArrayList		list;

		////////////////////////////////////////
		//	A Constructor

		public PackageItem() {
			name = string.Empty;
			list = new ArrayList();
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

		public int Add(PackageService service) {
			int index = list.Add(service);
			return index;
		}
		public PackageService this[int i] {
			get {
				return (PackageService)list[i];
			}
			set {
				list[i] = value;
			}
		}

		/// <summary>
		/// A linear, case-insensitive search that returns the first service with a matching code,
		/// or null if none matches. With duplicate codes, the earlier one wins.
		/// </summary>
		public PackageService Find(string code) {
			PackageService service = null;
			foreach (PackageService s in list) {
				if (string.Compare(s.code, code, true) == 0) {
					service = s;
					break;
				}
			}
			return service;
		}
		
		////////////////////////////////////////
		//	MarkupIn

		public void MarkupIn(XmlElement e) {
			if (e.HasAttribute("Name")) {
				name = e.GetAttribute("Name");
			}
			// Only element children named PackageService, in any case, become services. Text,
			// comments and other elements are skipped, and new services are appended to any
			// already held.
			for (int n1=0; n1<e.ChildNodes.Count; n1++) {
				if (e.ChildNodes[n1].NodeType == XmlNodeType.Element && string.Compare(e.ChildNodes[n1].Name, "PackageService", true) == 0) {
					XmlElement e_service = (XmlElement)e.ChildNodes[n1];
					PackageService service = new PackageService();
					service.MarkupIn(e_service);
					this.Add(service);
				}
			}
		}

		public string MarkupOut() {
			string s = string.Empty;
			
			// Unlike the list classes' items, this returns its own leading tab and trailing CRLF,
			// with each service indented one level deeper.
			s += "\t<PackageItem";
			s += " Name=\"" + MyXMLEscape.Out(name) + "\"";
			s += ">\r\n";

			int cs_list = list.Count;
			for (int n1=0; n1<cs_list; n1++) {
				PackageService service = (PackageService)list[n1];
				s += "\t\t" + service.MarkupOut() + "\r\n";
			}

			s += "\t</PackageItem>\r\n";

			return s;
		}
	}

	public class PackageList {
		public ArrayList	list;

		////////////////////////////////////////
		//	A Constructor

		public PackageList() {
			list = new ArrayList();
		}

		public PackageList(string t) {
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

		public int Add(PackageItem item) {
			int index = list.Add(item);
			return index;
		}
		public PackageItem this[int i] {
			get {
				return (PackageItem)list[i];
			}
			set {
				list[i] = value;
			}
		}

		////////////////////////////////////////
		//	MarkupIn

		public void MarkupIn(string t) {
			// An empty string adds nothing. Parse and read errors are swallowed, and items added
			// before the failure remain.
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
			// If the root is not PackageList, in any case, nothing is added.
			if (e_outer != null && string.Compare(e_outer.Name, "PackageList", true) == 0) {
				for (int n1=0; n1<e_outer.ChildNodes.Count; n1++) {
					if (e_outer.ChildNodes[n1].NodeType == XmlNodeType.Element && string.Compare(e_outer.ChildNodes[n1].Name, "PackageItem", true) == 0) {
						XmlElement e = (XmlElement)e_outer.ChildNodes[n1];
						PackageItem item = new PackageItem();
						item.MarkupIn(e);
						this.Add(item);
					}
				}
			}
		}

		public string MarkupOut() {
			string s = string.Empty;

			s += "<PackageList>\r\n";

			int cs_list = list.Count;
			for (int n1=0; n1<cs_list; n1++) {
				PackageItem item = (PackageItem)list[n1];
				// Appended without extra indentation or line break, because PackageItem.MarkupOut
				// already supplies them.
				s += item.MarkupOut();
			}

			s += "</PackageList>\r\n";

			// Collapse runs once over the finished text, not over each item separately.
			return MyXMLText.Collapse(s);
		}
	}
}
