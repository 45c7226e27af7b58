using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Xml;

namespace Library
{
	/// <summary>
	/// A macro item that draws a picture in its rectangle; Cache lets a canvas keep the
	/// picture's encoded forms in its cache folder. In markup the picture is the element's text,
	/// a PNG in Base64: &lt;MacroImage Point=".." Size=".." Cache=".."&gt;iVBOR..&lt;/MacroImage&gt;.
	/// </summary>
	public class MacroImage : MacroBox
	{
		public Bitmap TheImage;
		public bool Cache;

		public static string MarkupName
		{
			get { return "MacroImage"; }
		}

		public override XmlElement MakeElement(XmlElement e_root)
		{
			return (XmlElement)e_root.AppendChild(e_root.OwnerDocument.CreateElement(MarkupName));
		}

		public override void MarkupOut(XmlElement e)
		{
			base.MarkupOut(e);
			e.SetAttribute("Cache", MyConvert.ToString(Cache));
			if (TheImage != null)
			{
				MemoryStream ms = new MemoryStream();
				TheImage.Save(ms, ImageFormat.Png);
				e.InnerText = Convert.ToBase64String(ms.ToArray());
			}
		}

		public override void MarkupIn(XmlElement e)
		{
			base.MarkupIn(e);
			if (e.HasAttribute("Cache")) Cache = MyConvert.ToBoolean(e.GetAttribute("Cache"));
			if (e.InnerText.Trim().Length > 0)
			{
				using (Image image = Image.FromStream(new MemoryStream(Convert.FromBase64String(e.InnerText))))
				{
					TheImage = new Bitmap(image);
				}
			}
		}
	}
}
