using System;
using System.IO;
using System.Text;
using System.Xml;

namespace Library
{
	/// <summary>
	/// Reads entries out of a resource container, named "file|entry". The container is XML:
	/// &lt;Resource&gt;&lt;Entry Name=".." Date=".." Compress=".."&gt;..&lt;/Entry&gt;&lt;/Resource&gt;.
	/// Without Compress the entry holds text; with Compress="None" it holds Base64 bytes, with
	/// Compress="LZW" the Base64 of CompLZW bytes. Date is the date of the entry last read.
	/// </summary>
	public class ResLoad
	{
		public DateTime Date;

		private byte[] Load(string name)
		{
			int p = name.LastIndexOf('|');
			string file = name.Substring(0, p);
			string entry = name.Substring(p + 1);
			XmlDocument doc = new XmlDocument();
			doc.Load(file);
			foreach (XmlElement e in doc.DocumentElement.GetElementsByTagName("Entry"))
			{
				if (String.Compare(e.GetAttribute("Name"), entry, true) == 0)
				{
					Date = MyConvert.ToDateTime(e.GetAttribute("Date"));
					switch (e.GetAttribute("Compress"))
					{
						case "":
							return Encoding.UTF8.GetBytes(e.InnerText);
						case "LZW":
							return CompLZW.CompOut(Convert.FromBase64String(e.InnerText));
						default:
							return Convert.FromBase64String(e.InnerText);
					}
				}
			}
			throw new Exception("Resource \"" + entry + "\" not found");
		}

		public string LoadString(string name)
		{
			return Encoding.UTF8.GetString(Load(name));
		}

		public void Extract(string name, string file)
		{
			File.WriteAllBytes(file, Load(name));
		}
	}
}
