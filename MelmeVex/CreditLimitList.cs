/*
 * Keeps dated credit limit entries and finds the amount in force on a given day, with an XML round
 * trip through a "CreditLimitList" root of "CreditLimitItem" elements. GetAmount scans from the
 * front and stops at the first entry that takes effect after the date, so it depends on the list
 * being in ascending DateEffective order, which neither Add nor MarkupIn enforces.
 */
using System;
using System.Collections;
using System.Xml;
//
using Library;
using DataNetCommon;
//
namespace MelmeVex
{
	// *************************************************************************
	public class CreditLimitList
	{
		public ArrayList List;
		
		// ---------------------------------------------------------------------
		public CreditLimitList()
		{
			List = new ArrayList();
		}
		
		// ---------------------------------------------------------------------
		public CreditLimitList(string t)
		{
			List = new ArrayList();
			// The string is parsed as XML at once; an empty or unreadable string gives an empty
			// list.
			MarkupIn(t);
		}
		
		// ---------------------------------------------------------------------
		public int Count
		{
			get { return List.Count; }
		}
		                        
		// ---------------------------------------------------------------------
		public CreditLimitItem this[int i]
		{
			get { return (CreditLimitItem)List[i]; }
			set { List[i] = value; }
		}
		
		// ---------------------------------------------------------------------
		public void Clear()
		{
			List.Clear();
		} 
		
		// ---------------------------------------------------------------------
		public int Add(CreditLimitItem i)
		{
			return List.Add(i);
		}
        
		// ---------------------------------------------------------------------
		public decimal GetAmount()
		{
		    // Uses today's date with no time part.
		    return GetAmount(DateTime.Today);
		}
		
		// ---------------------------------------------------------------------
		public decimal GetAmount(DateTime d)
		{
			// If the first entry already takes effect after the date, 0 is returned, and an empty
			// list also gives 0.
			decimal i_amount = 0;
		    int i_count = List.Count;
		    for (int i=0; i<i_count; i++)
		    {
		        CreditLimitItem i_item 
                    = (CreditLimitItem)List[i];
		        // The time part of DateEffective is dropped, so an entry counts from the start of
		        // its day. With entries of 100 on day 1 and 200 on day 10, day 5 gives 100, day 10
		        // gives 200, and any day before day 1 gives 0.
		        if (i_item.DateEffective.Date > d)
		            break;
		        i_amount = i_item.Amount;
		    }
			return i_amount;
		}
		
		// --------------------------------------------------------------------- 
		public XmlDocument MarkupOut()
		{
		    XmlDocument x_doc = new XmlDocument();
		    XmlElement e_list = x_doc.CreateElement("CreditLimitList");
			foreach (CreditLimitItem i_item in List)
			{
			    XmlElement e_item = x_doc.CreateElement("CreditLimitItem");
		    	i_item.MarkupOut(e_item);
			    e_list.AppendChild(e_item);
			}
		    x_doc.AppendChild(e_list);
		    return x_doc;
		}
		
		// ---------------------------------------------------------------------
		public void MarkupIn(string t)
		{
			// An empty string does nothing, and parse or load exceptions are swallowed.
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
			// Entries are appended in document order without clearing or sorting, and names are
			// compared ignoring case.
			XmlElement e_list = d.DocumentElement;
			if (e_list != null)
			if (string.Compare(e_list.Name,"CreditLimitList",true) == 0)
			foreach (XmlNode n_item in e_list.ChildNodes)
			if (n_item.NodeType == XmlNodeType.Element)
			if (string.Compare(n_item.Name,"CreditLimitItem",true) == 0)
			{
			    XmlElement e_item = (XmlElement)n_item;
			    CreditLimitItem i_item = new CreditLimitItem();
				i_item.MarkupIn(e_item);
	            List.Add(i_item);
			}
		}
	}
}
