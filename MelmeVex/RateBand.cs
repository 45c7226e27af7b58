/*
 * Carries a tagged, titled rate and copies it to and from attributes of an XML element.
 */
using Library;
using System.Xml;

namespace MelmeVex
{
	public class RateBand
	{
		#region public

		#region fields

		public string tag;
		public string title;
		public decimal rate;
		
		#endregion

		#region constructor

		public RateBand()
		{
			this.tag = string.Empty;
			this.title = string.Empty;
			this.rate = 0M;
		}
		public RateBand(string tag, string title, decimal rate)
		{
			this.tag = tag;
			this.title = title;
			this.rate = rate;
		}

		#endregion

		#region io

		public void MarkupOut(XmlElement e)
		{
			e.SetAttribute("Tag", this.tag);
			e.SetAttribute("Title", this.title);
			e.SetAttribute("Rate", MyConvert.ToString(this.rate));

		}
		/// <summary>
		/// Any attribute that is absent keeps its current value, so a new instance read from an
		/// empty element keeps empty strings and a zero rate.
		/// </summary>
		public void MarkupIn(XmlElement e)
		{
			if ( e.HasAttribute("Tag") )
				this.tag = e.GetAttribute("Tag");
			if ( e.HasAttribute("Title") )
				this.title = e.GetAttribute("Title");
			if ( e.HasAttribute("Rate") )
				this.rate = MyConvert.ToDecimal(e.GetAttribute("Rate"));
		}

		#endregion

		#endregion
	}
}
