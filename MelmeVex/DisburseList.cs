/*
 * DisburseItem keeps a company code, a display name, a reseller flag and a single rate, and
 * DisburseList collects items, adds up their rates and converts them to and from XML. Items come
 * from a table row and a rate, or from "DisburseItem" elements under a "DisburseList" root. Each
 * item is written as the four attributes Code, Name, IsReseller and Rate.
 */
using System.Collections;
using System.Xml;
//
using Library;
using DataNetCommon;
//
namespace MelmeVex
{
	// *************************************************************************
	public class DisburseItem
	{
		public string Code;
		public string Name;
		public bool IsReseller;
        /// <summary>
        /// Holds one rate, where the commission item holds 100 yearly slots.
        /// </summary>
        public decimal Rate;

		// ---------------------------------------------------------------------
		public DisburseItem()
		{
			Code = string.Empty;
			Name = string.Empty;
			IsReseller = false;
            Rate = 0;
		}
        
		// ---------------------------------------------------------------------
		public DisburseItem(TableBasic t, decimal Rate)
		{
			Code = t["CompanyNumber"].GetString();
			string i_first  = t["NameFirst"].GetString();
			string i_middle = t["NameMiddle"].GetString();
			string i_last   = t["NameLast"].GetString();
			Name = PersonName.NameFullReverse(i_first,i_middle,i_last);
			//
			ModReseller i_res = ModReseller.Root;
			// The object from ModReseller.Root is filtered, then loaded with the row's "Reseller"
			// text, and its Check is read, and that order must be kept.
			i_res.Filter();
			i_res.MarkupIn(t["Reseller"].GetString());
			IsReseller = i_res.Check;
			//
			this.Rate = Rate;
		}
		        
		// ---------------------------------------------------------------------
		public void MarkupOut(XmlElement e_item)
		{
			e_item.SetAttribute("Code",Code);
			e_item.SetAttribute("Name",Name);
			e_item.SetAttribute("IsReseller",MyConvert.ToString(IsReseller));
            // Rate is always written, even when it is zero.
            e_item.SetAttribute("Rate",MyConvert.ToString(Rate));
		}
		
		// ---------------------------------------------------------------------
		public void MarkupIn(XmlElement e_item)
		{
			// An attribute that is missing keeps the current value, which for a new item is an
			// empty string, false or 0.
			if (e_item.HasAttribute("Code"))
				Code = e_item.GetAttribute("Code");
			if (e_item.HasAttribute("Name"))
				Name = e_item.GetAttribute("Name");
			if (e_item.HasAttribute("IsReseller"))
				IsReseller = MyConvert.ToBoolean(e_item.GetAttribute("IsReseller"));
            if (e_item.HasAttribute("Rate"))
                Rate = MyConvert.ToDecimal(e_item.GetAttribute("Rate"));
		}
	}

	// *************************************************************************
	public class DisburseList
	{
		public ArrayList List;
		
		// ---------------------------------------------------------------------
		public DisburseList()
		{
			List = new ArrayList();
		}
		
		// ---------------------------------------------------------------------
		public DisburseList(string t)
		{
			// Parses at once; an empty or unreadable string gives an empty list.
			List = new ArrayList();
			MarkupIn(t);
		}

		// ---------------------------------------------------------------------
		public int Count
		{
			get { return List.Count; }
		}

		// ---------------------------------------------------------------------
		public decimal Total
		{
			get 
			{ 
				// Rates 1.5 and 2.5 give a total of 4.0, and an empty list gives 0.
				decimal sum = 0;
				foreach (DisburseItem i in List)
				{
					sum += i.Rate;
				}
				return sum;
			}
		}
		                        
		// ---------------------------------------------------------------------
		public DisburseItem this[int i]
		{
			get { return (DisburseItem)List[i]; }
		}
		
		// --------------------------------------------------------------------- 
		public XmlDocument MarkupOut()
		{
		    XmlDocument x_doc = new XmlDocument();
		    XmlElement e_list = x_doc.CreateElement("DisburseList");
			foreach (DisburseItem i_item in List)
			{
			    XmlElement e_item = x_doc.CreateElement("DisburseItem");
		    	i_item.MarkupOut(e_item);
			    e_list.AppendChild(e_item);
			}
		    x_doc.AppendChild(e_list);
		    return x_doc;
		}
		
		// ---------------------------------------------------------------------
		public void MarkupIn(string t)
		{
			// An empty string does nothing, and any exception while parsing or loading is
			// swallowed, so items added before it stay in the list.
			if (t.Length > 0)
			{
				try
				{
				    XmlDocument x_doc = new XmlDocument();
				    x_doc.LoadXml(t);
					MarkupIn(x_doc);
				}
				catch { }
			}
		}
		
		// ---------------------------------------------------------------------
		public void MarkupIn(XmlDocument d)
		{
			// Items are appended without clearing the list, both names are matched ignoring case,
			// and non-element children are skipped.
			XmlElement e_list = d.DocumentElement;
			if (e_list != null)
			if (string.Compare(e_list.Name,"DisburseList",true) == 0)
			foreach (XmlNode n_item in e_list.ChildNodes)
			if (n_item.NodeType == XmlNodeType.Element)
			if (string.Compare(n_item.Name,"DisburseItem",true) == 0)
			{
			    XmlElement e_item = (XmlElement)n_item;
			    DisburseItem i_item = new DisburseItem();
				i_item.MarkupIn(e_item);
	            List.Add(i_item);
			}
		}
	}
}
