/*
 * Keeps CertifyItem objects ordered by CertifyItem.Compare, re-sorting the whole list after every
 * Add or SetAt and returning where the touched item ended up. Loading walks the CertifyItem
 * children of a CertifyList root and feeds each one through Add, so loaded items come out sorted
 * too. Saving wraps each item's markup in a CertifyList root and passes the text through
 * MyXMLText.Collapse.
 */
namespace MelmeVex {
	using System.Xml;
	using System.Collections;
	using System.Windows.Forms;

	using Library;
	using DataNetModule;

	public class CertifyList {
		/// <summary>
		/// Order is kept only through Add and SetAt; writing to this public list directly skips the
		/// sort.
		/// </summary>
		public ArrayList	list;

		////////////////////////////////////////
		//	A Constructor

		public CertifyList() {
			list = new ArrayList();
		}

		public CertifyList(string t) {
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

		public int Add(CertifyItem item) {
			// ArrayList.Add appends at the end, and Sort then moves the new item down to its
			// place.
			int index = list.Add(item);
			index = Sort(index);
			return index;
		}
		public CertifyItem GetAt(int i) {
			CertifyItem item = (CertifyItem)list[i];
			return item;
		}
		public int SetAt(int i, CertifyItem item) {
			list[i] = item;
			i = Sort(i);
			return i;
		}

		////////////////////////////////////////
		//	MarkupIn

		public void MarkupIn(string t) {
			// An empty string leaves the list unchanged. Any exception from parsing or from
			// reading an item is swallowed, and items added before it stay in the list.
			if (t.Length > 0) {
				try {
					XmlDocument d = new XmlDocument();
					d.LoadXml(t);
					// Items are added to what the list already holds; call Clear first to replace
					// the contents.
					MarkupIn(d);
				} catch {
				}
			}
		}

		public void MarkupIn(XmlDocument d) {
			XmlElement e_outer = d.DocumentElement;
			if (e_outer != null && string.Compare(e_outer.Name, "CertifyList", true) == 0) {
				for (int n1=0; n1<e_outer.ChildNodes.Count; n1++) {
					if (e_outer.ChildNodes[n1].NodeType == XmlNodeType.Element && string.Compare(e_outer.ChildNodes[n1].Name, "CertifyItem", true) == 0) {
						XmlElement e = (XmlElement)e_outer.ChildNodes[n1];
						CertifyItem item = new CertifyItem();
						item.MarkupIn(e);
						this.Add(item);
					}
				}
			}
		}

		public string MarkupOut() {
			string s = string.Empty;

			s += "<CertifyList>\r\n";

			int cs_list = list.Count;
			for (int n1=0; n1<cs_list; n1++) {
				CertifyItem item = (CertifyItem)list[n1];
				s += "\t" + item.MarkupOut() + "\r\n";
			}

			s += "</CertifyList>\r\n";

			return MyXMLText.Collapse(s);
		}

		////////////////////////////////////////
		//	Private Methods

		private int Sort(int i) {
			// This is a bubble sort that swaps only neighbours and only when Compare is above 0,
			// so equal items keep their order. It also tracks index i: for [B, C, A] with i=2, C
			// and A swap (i=1), then B and A swap (i=0), giving [A, B, C] and returning 0.
			for (int n1=list.Count-1; n1>0; n1--) {
				for (int n2=0; n2<n1; n2++) {
					CertifyItem a = (CertifyItem)list[n2];
					CertifyItem b = (CertifyItem)list[n2+1];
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
