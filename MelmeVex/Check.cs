/*
 * Defines plain records for payment confirmations, approval history and credit-limit changes, and
 * converts the approval and credit-limit records to and from XML. Each item writes its scalar
 * fields as attributes and its notes as a Base64 UTF-8 text child. ApprovalList wraps items in an
 * ApprovalList root and reads them back through the matching per-item MarkupIn. Reading appends to
 * the existing list rather than replacing it, so call Clear first for a fresh load.
 */
using System;
using System.Collections;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Library;

namespace MelmeVex {
	public class PayConfirmItem {
		public AccountType	Type;
		public String		Name;
		public DateTime		DateOpened;
		public Decimal		Amount;
		
		public PayConfirmItem(AccountType type, String name, DateTime d_open, Decimal amount) {
			Type		= type;
			Name		= name;
			DateOpened	= d_open;
			Amount		= amount;
		}
	}

	public class ApprovalItem {
		public DateTime		DateRequested;
		public DateTime		DateResolved;
		public bool			IsApproved;
		public String		Signature;
		public String		Reason;
		public String		Notes;
		public String		ReviewGuid;

		public ApprovalItem() {
			// Zero ticks serve as the unset value for both dates.
			DateRequested   = new DateTime(0);
			DateResolved    = new DateTime(0);
			IsApproved		= false;
			Signature		= String.Empty;
			Reason			= String.Empty;
			Notes			= String.Empty;
			ReviewGuid		= String.Empty;
		}

		/// <summary>
		/// Counts whole calendar days with times dropped, e.g. requested on day 3 at 17:00 and
		/// resolved on day 5 at 09:00 gives 2. Any resolution on or before the request day gives 0.
		/// </summary>
		public int Days {
			get {
				int c = 0;
				if (DateResolved.Date > DateRequested.Date) {
					c = (DateResolved.Date - DateRequested.Date).Days;
				}
				return c;
			}
		}

		public void MarkupOut(XmlElement e_item) {
			e_item.SetAttribute("DateRequested", MyConvert.ToString(DateRequested));
			e_item.SetAttribute("DateResolved", MyConvert.ToString(DateResolved));
			e_item.SetAttribute("IsApproved", MyConvert.ToString(IsApproved));
			e_item.SetAttribute("Signature", Signature);
			e_item.SetAttribute("Reason", Reason);
			// Base64 lets line breaks and markup characters in notes survive as a single text
			// node. Empty notes write no child, and MarkupIn then leaves Notes at its current
			// value.
			if (Notes.Length>0) {
				String n = Convert.ToBase64String(new UTF8Encoding().GetBytes(Notes));
				XmlText n_text = e_item.OwnerDocument.CreateTextNode(n);
				e_item.AppendChild(n_text);
			}
			e_item.SetAttribute("ReviewGuid", ReviewGuid);
		}

		public void MarkupIn(XmlElement e_item) {
			if (e_item.HasAttribute("DateRequested")) {
				DateRequested = MyConvert.ToDateTime(e_item.GetAttribute("DateRequested"));
			}
			if (e_item.HasAttribute("DateResolved")) {
				DateResolved = MyConvert.ToDateTime(e_item.GetAttribute("DateResolved"));
			}
			if (e_item.HasAttribute("IsApproved")) {
				IsApproved = MyConvert.ToBoolean(e_item.GetAttribute("IsApproved"));
			}
			if (e_item.HasAttribute("Signature")) {
				Signature = e_item.GetAttribute("Signature");
			}
			if (e_item.HasAttribute("Reason")) {
				Reason = e_item.GetAttribute("Reason");
			}
			// Only the first text child is decoded. Bad Base64 throws FormatException, which the
			// string overload of ApprovalList.MarkupIn swallows.
			foreach (XmlNode c in e_item.ChildNodes) {
				if (c.NodeType == XmlNodeType.Text) {
					Notes = new UTF8Encoding().GetString(Convert.FromBase64String(c.Value));
					break;
				}
			}
			if (e_item.HasAttribute("ReviewGuid")) {
				ReviewGuid = e_item.GetAttribute("ReviewGuid");
			}
		}
	}

	public class ApprovalList {
		public ArrayList	List;

		public ApprovalList() {
			List = new ArrayList();
		}

		public ApprovalList(String t) {
			List = new ArrayList();
			MarkupIn(t);
		}

		public int Count {
			get { return List.Count; }
		}

		public ApprovalItem this[int i] {
			get { return (ApprovalItem)List[i]; }
		}

		/// <summary>
		/// True when the most recently added entry is not approved, whether it is still pending or
		/// was refused. An empty list is never locked.
		/// </summary>
		public bool Lock {
			get {
				bool c = false;
				if (List.Count > 0) {
					ApprovalItem i = (ApprovalItem)List[List.Count-1];
					if (!i.IsApproved) {
						c = true;
					}
				}
				return c;
			}
		}

		public void Clear() {
			List.Clear();
		}

		public int Add(ApprovalItem i) {
			return List.Add(i);
		}

		public XmlDocument MarkupOut() {
			XmlDocument d = new XmlDocument();
			XmlElement e_list = d.CreateElement("ApprovalList");
			foreach (ApprovalItem i in List) {
				XmlElement e_item = d.CreateElement("ApprovalItem");
				i.MarkupOut(e_item);
				e_list.AppendChild(e_item);
			}
			d.AppendChild(e_list);
			return d;
		}

		public void MarkupIn(String t) {
			// An empty string adds nothing. Any load or decode error is silently dropped, possibly
			// after some items were already appended.
			if (t.Length>0) {
				try {
					XmlDocument d = new XmlDocument();
					d.LoadXml(t);
					MarkupIn(d);
				}
				catch {}
			}
		}

		public void MarkupIn(XmlDocument d) {
			XmlElement e_list = d.DocumentElement;
			// Root and item names match case-insensitively. Non-element children, such as comments
			// or whitespace, are skipped.
			if (e_list!=null && String.Compare(e_list.Name, "ApprovalList", true)==0) {
				foreach (XmlNode e_item in e_list.ChildNodes) {
					if (e_item.NodeType==XmlNodeType.Element && String.Compare(e_item.Name, "ApprovalItem", true)==0) {
						XmlElement		e = (XmlElement)e_item;
						ApprovalItem	i = new ApprovalItem();
						i.MarkupIn(e);
						List.Add(i);
					}
				}
			}
		}
	}

	public class CreditLimitItem {
		public DateTime		DateEffective;
		public Decimal		Amount;
		public String		Signature;
		public String		Notes;

		public CreditLimitItem() {
			DateEffective	= new DateTime(0);
			Amount			= 0M;
			Signature		= String.Empty;
			Notes			= String.Empty;
		}

		public void MarkupOut(XmlElement e_item) {
			e_item.SetAttribute("DateEffective", MyConvert.ToString(DateEffective));
			// Amount round-trips through MyConvert, so the reader in MarkupIn must use the same
			// text format.
			e_item.SetAttribute("Amount", MyConvert.ToString(Amount));
			e_item.SetAttribute("Signature", Signature);
			if (Notes.Length>0) {
				String n = Convert.ToBase64String(new UTF8Encoding().GetBytes(Notes));
				XmlText n_text = e_item.OwnerDocument.CreateTextNode(n);
				e_item.AppendChild(n_text);
			}
		}

		public void MarkupIn(XmlElement e_item) {
			if (e_item.HasAttribute("DateEffective")) {
				DateEffective = MyConvert.ToDateTime(e_item.GetAttribute("DateEffective"));
			}
			if (e_item.HasAttribute("Amount")) {
				Amount = MyConvert.ToDecimal(e_item.GetAttribute("Amount"));
			}
			if (e_item.HasAttribute("Signature")) {
				Signature = e_item.GetAttribute("Signature");
			}
			// Decoded like ApprovalItem notes: only the first text child is used, and invalid
			// Base64 throws.
			foreach (XmlNode c in e_item.ChildNodes) {
				if (c.NodeType == XmlNodeType.Text) {
					Notes = new UTF8Encoding().GetString(Convert.FromBase64String(c.Value));
					break;
				}
			}
		}
	}
}
