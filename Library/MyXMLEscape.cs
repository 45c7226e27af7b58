using System;
using System.Text;

namespace Library
{
	/// <summary>
	/// Escapes text for an XML attribute or element; line breaks and tabs become character
	/// references so that they survive a round trip through an attribute.
	/// </summary>
	public class MyXMLEscape
	{
		public static string Out(string text)
		{
			StringBuilder sb = new StringBuilder();
			foreach (char ch in text ?? String.Empty)
			{
				switch (ch)
				{
					case '&': sb.Append("&amp;"); break;
					case '<': sb.Append("&lt;"); break;
					case '>': sb.Append("&gt;"); break;
					case '"': sb.Append("&quot;"); break;
					case '\'': sb.Append("&apos;"); break;
					case '\r': sb.Append("&#xD;"); break;
					case '\n': sb.Append("&#xA;"); break;
					case '\t': sb.Append("&#x9;"); break;
					default: sb.Append(ch); break;
				}
			}
			return sb.ToString();
		}
	}
}
