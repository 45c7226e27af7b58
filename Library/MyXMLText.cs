using System;
using System.Text;

namespace Library
{
	/// <summary>
	/// Markup written with line breaks and indents for the reader, made compact.
	/// </summary>
	public class MyXMLText
	{
		/// <summary>
		/// Drops each line's leading and trailing white space and joins the lines.
		/// </summary>
		public static string Collapse(string text)
		{
			StringBuilder sb = new StringBuilder();
			foreach (string line in text.Split('\n'))
			{
				sb.Append(line.Trim(' ', '\t', '\r'));
			}
			return sb.ToString();
		}
	}
}
