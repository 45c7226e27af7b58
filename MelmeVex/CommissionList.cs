/*
 * CommItem holds a company code, a display name, a reseller flag and 100 yearly commission rates,
 * and CommList gathers items and converts them to and from XML. Items are built either from a
 * table row or from a "CommissionItem" element under a "CommissionList" root. Rates go out as
 * attributes "_1" to "_100" for slots 0 to 99. When read back, the older "RateYear1" and
 * "RateRenew" attributes fill the array first and the numbered ones then override it. Total adds
 * the rates of all items slot by slot.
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
	public class CommItem
	{
		public string Code;
		public string Name;
		public bool IsReseller;
        /// <summary>
        /// Slot r holds the rate for year r+1, and every loop here assumes exactly 100 slots.
        /// </summary>
        public decimal[] Rate;

		// ---------------------------------------------------------------------
		public CommItem()
		{
			Code = string.Empty;
			Name = string.Empty;
			IsReseller = false;
            Rate = new decimal[100];
		}
        
		// ---------------------------------------------------------------------
		public CommItem(TableBasic t, decimal[] Rate)
		{
			Code = t["CompanyNumber"].GetString();
			string i_first  = t["NameFirst"].GetString();
			string i_middle = t["NameMiddle"].GetString();
			string i_last   = t["NameLast"].GetString();
			Name = PersonName.NameFullReverse(i_first,i_middle,i_last);
			//
			ModReseller i_res = ModReseller.Root;
			// The object from ModReseller.Root is filtered, then loaded with the row's "Reseller"
			// text, and its Check value becomes the flag, so these three steps must stay in this
			// order.
			i_res.Filter();
			i_res.MarkupIn(t["Reseller"].GetString());
			IsReseller = i_res.Check;
			//
			this.Rate = new decimal[100];
			// The values are copied into a new array, so later changes to the caller's array do
			// not reach the item; the caller's array needs at least 100 entries.
			for (int r=0; r<100; r++) this.Rate[r] = Rate[r];
		}
		        
		// ---------------------------------------------------------------------
		public void MarkupOut(XmlElement e_item)
		{
			e_item.SetAttribute("Code",Code);
			e_item.SetAttribute("Name",Name);
			e_item.SetAttribute("IsReseller",MyConvert.ToString(IsReseller));
			for (int r=0; r<100; r++)
			if (Rate[r] > 0)
			{
				// Only positive rates are written, so slot 0 with 10 gives "_1"="10"; zero and
				// negative slots have no attribute and read back as 0.
				int year = r+1;
				string n = "_" + year.ToString();
				e_item.SetAttribute(n,MyConvert.ToString(Rate[r]));
			}
		}
		
		// ---------------------------------------------------------------------
		public void MarkupIn(XmlElement e_item)
		{
			if (e_item.HasAttribute("Code"))
				Code = e_item.GetAttribute("Code");
			if (e_item.HasAttribute("Name"))
				Name = e_item.GetAttribute("Name");
			if (e_item.HasAttribute("IsReseller"))
				IsReseller = MyConvert.ToBoolean(e_item.GetAttribute("IsReseller"));
			//
			for (int r=0; r<100; r++) Rate[r] = 0;
			if (e_item.HasAttribute("RateYear1"))
			{
				Rate[0] = MyConvert.ToDecimal(e_item.GetAttribute("RateYear1"));
			}
			// With RateYear1=10 and RateRenew=3, slot 0 becomes 10 and slots 1 to 99 become 3.
			if (e_item.HasAttribute("RateRenew"))
			{
				decimal rw = MyConvert.ToDecimal(e_item.GetAttribute("RateRenew"));
				for (int r=1; r<100; r++) 
					Rate[r] = rw;
			}
			// Numbered attributes are applied last so they override the older ones; adding
			// "_2"="4" to the example above sets slot 1 to 4.
			for (int r=0; r<100; r++) 
			{
				int year = r+1;
				string n = "_" + year.ToString();
				if (e_item.HasAttribute(n))
				{
					Rate[r] = MyConvert.ToDecimal(e_item.GetAttribute(n));
				}
			}
		}
	}

	// *************************************************************************
	public class CommList
	{
		public ArrayList List;
		
		// ---------------------------------------------------------------------
		public CommList()
		{
			List = new ArrayList();
		}
		
		// ---------------------------------------------------------------------
		public int Count
		{
			get { return List.Count; }
		}

		// ---------------------------------------------------------------------
		public decimal[] Total
		{
			get 
			{ 
				// Adding items with slot 0 rates of 5 and 7 gives sum[0]=12; an empty list gives
				// 100 zeros.
				decimal[] sum = new decimal[100];
				foreach (CommItem i in List)
				{
					for (int r=0; r<100; r++)
					{
						sum[r] += i.Rate[r];
					}
				}
				return sum;
			}
		}
		                        
		// ---------------------------------------------------------------------
		public CommItem this[int i]
		{
			get { return (CommItem)List[i]; }
		}
		
		// --------------------------------------------------------------------- 
		public XmlDocument MarkupOut()
		{
		    XmlDocument x_doc = new XmlDocument();
		    XmlElement e_list = x_doc.CreateElement("CommissionList");
			foreach (CommItem i_item in List)
			{
			    XmlElement e_item = x_doc.CreateElement("CommissionItem");
		    	i_item.MarkupOut(e_item);
			    e_list.AppendChild(e_item);
			}
		    x_doc.AppendChild(e_list);
		    return x_doc;
		}
		
		// ---------------------------------------------------------------------
		public void MarkupIn(string t)
		{
			// An empty string leaves the list unchanged, and any exception while parsing or
			// loading is swallowed, so items added before the failure stay.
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
			// Items are appended to the current list without clearing it. Both element names are
			// matched ignoring case, a root with any other name adds nothing, and non-element
			// children such as comments are skipped.
			XmlElement e_list = d.DocumentElement;
			if (e_list != null)
			if (string.Compare(e_list.Name,"CommissionList",true) == 0)
			foreach (XmlNode n_item in e_list.ChildNodes)
			if (n_item.NodeType == XmlNodeType.Element)
			if (string.Compare(n_item.Name,"CommissionItem",true) == 0)
			{
			    XmlElement e_item = (XmlElement)n_item;
			    CommItem i_item = new CommItem();
				i_item.MarkupIn(e_item);
	            List.Add(i_item);
			}
		}
	}
}
