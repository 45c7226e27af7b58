using System;
using System.Windows.Forms;

namespace Library
{
	/// <summary>
	/// An invisible control that holds a form's table of message texts. Its Text is the table's
	/// markup, so LangManager carries the messages with the form's other texts.
	/// </summary>
	public class CtrlStringTable : UserControl
	{
		public StringTable Table { get; set; }

		public override string Text
		{
			get { return Table == null ? String.Empty : Table.ToString(); }
			set
			{
				if (!String.IsNullOrEmpty(value)) Table = new StringTable(value);
			}
		}
	}
}
