/*
 * Shows the entries of a CreditLimitList in a ledger grid and lets the user add, edit or delete
 * entries through FormCreditLimitItem. On Load the form is scaled, its saved layout is restored
 * from the init file, and the grid is built. On closing, the layout is saved back. ShowList
 * rebuilds the whole grid: a heading row first, then one ShowItem call per entry, then
 * ResolveSelect to set the buttons. Only the last entry can be edited or deleted, and only while
 * its effective date is not before today. GetDateMin and GetDateMax keep a new or edited date
 * between its neighbours.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using System.Drawing;
using System.Globalization;
using Library;

namespace MelmeVex
{
	public partial class FormCreditLimitList : Form
	{
		// Busines
		string IName;
		public InitFile Init;
		Sizer TheSizer;
		float FontScale;
		NumberFormatInfo FormInfo;
		CreditLimitList TheList;
		public string MySignature;


		/// <summary>
		/// Only the controls and language setup run here, and this form's text is pushed into e.
		/// The list, sizer and init file stay unset.
		/// </summary>
		public FormCreditLimitList(XmlElement e)
		{
			InitializeComponent();
			LangDocument.Add
			(
				typeof(FormMessageBox),
				typeof(FormCreditLimitItem),
				typeof(FormPeekNotes)
			);
			LangManager.PushControl(e, this);
		}

		public FormCreditLimitList(float font_scale, NumberFormatInfo form_info, CreditLimitList the_list, string my_signature)
		{
			InitializeComponent();
			LangDocument.Add
			(
				typeof(FormMessageBox),
				typeof(FormCreditLimitItem),
				typeof(FormPeekNotes)
			);

			IName = "FormCreditLimitList.Init";
			Init = new InitFile();
			TheSizer = new Sizer(this);
			FontScale = font_scale;
			FormInfo = form_info;
			TheList = the_list;
			MySignature = my_signature;
		}

		private void FormCreditLimitList_Load(object sender, EventArgs e)
		{
			// Scaling runs before Init.FormLoad, so any saved size and position are applied on top
			// of the scaled layout.
			TheSizer.Update(FontScale);
			TheSizer.FormMin(FontScale);

			Init.FileLoad(IName);
			Init.FormLoad(this);

			ShowList(0);
		}

		private void FormCreditLimitList_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Settings are saved only when no other handler has cancelled the close.
			if (e.Cancel == false)
			{
				Init.FormSave(this);
				Init.FileSave(IName);
			}

		}

		private void GridList_CellDoubleClick(int x, int y)
		{
			// A double-click edits only when ResolveSelect has enabled Edit, so it follows the
			// same last-entry rule.
			if (PushEdit.Enabled == true)
				PushEdit.PerformClick();
		}

		private void GridList_LinkClick(int x, int y, MouseButtons mouse_button)
		{
			Point p = GridList.BringIntoView(x, y);
			Size s = new Size(GridList.GetXSize(x), GridList.GetYSize(y));
			Rectangle a = new Rectangle(p, s);
			// Link events give grid coordinates, and ShowList writes one heading row at row 1. So
			// row 2 maps to list index 0.
			int k = y - (GridList.HeadingSize + 1);
			CreditLimitItem my = TheList[k];

			PopupPeekNotes view = new PopupPeekNotes();
			// The cell is scrolled into view first, so the popup opens at the cell's actual screen
			// rectangle.
			view.Peek(this, LangDocument.Document.DocumentElement, FontScale, my.Notes, GridList.RectangleToScreen(a));
		}

		private void GridList_SelectChange()
		{
			ResolveSelect();
		}

		private void PushAdd_Click(object sender, EventArgs e)
		{
			FormCreditLimitItem edit = new FormCreditLimitItem(FontScale, FormInfo);
			LangManager.PullControl(LangDocument.Document.DocumentElement, edit);
			edit.Init.Parent = Init;

			// Create a brand new CreditLimitItem value and save that value
			// in edit control. Edit control will allow the user to edit
			// the item and on exit return a non-null value if edit is OK
			edit.DateEffectiveMin = GetDateMin(TheList.Count);
			// A new entry goes after the last one at index Count. Its minimum is the later of
			// today and the last entry's date. Its maximum stays at the fixed default, since no
			// entry follows it.
			edit.DateEffectiveMax = GetDateMax(TheList.Count);
			edit.TheSignature = MySignature;
			if (edit.ShowDialog() == DialogResult.OK)
			{
				CreditLimitItem item = edit.TheItem;
				// Add returns the new entry's index, and ShowList uses it to select the new row.
				int k = TheList.Add(item);
				ShowList(k);
			}
		}

		private void PushEdit_Click(object sender, EventArgs e)
		{
			// SelectedY serves directly as the list index, matching how ShowList sets it from a
			// list index.
			int k = GridList.SelectedY;
			if (k == -1)
			{
				string cap = TableMess.Table["ErrHeading"];
				string err = TableMess.Table["ErrEntrySelect"];
				MyMessageBox.Show(this, err, cap, MessageBoxButtons.OK, MessageBoxIcon.Warning, FontScale, LangDocument.Document.DocumentElement);
				return;
			}

			FormCreditLimitItem edit = new FormCreditLimitItem(FontScale, FormInfo);
			LangManager.PullControl(LangDocument.Document.DocumentElement, edit);
			edit.Init.Parent = Init;

			edit.DateEffectiveMin = GetDateMin(k);
			edit.DateEffectiveMax = GetDateMax(k);

			edit.TheItem = TheList[k];
			if (edit.ShowDialog() == DialogResult.OK)
			{
				// Only the edited row and the column widths are redrawn, rather than rebuilding
				// the whole list.
				TheList[k] = edit.TheItem;
				//
				// This Suspend/Modify/Resume code stops excess flashing
				// caused by secondary draw actions on controls
				//
				GridList.Suspend();
				ShowItem(k);
				ShowSize();
				GridList.Resume();
			}
		}

		private void PushDelete_Click(object sender, EventArgs e)
		{
			int k = GridList.SelectedY;
			if (k == -1)
			{
				string cap = TableMess.Table["ErrHeading"];
				string err = TableMess.Table["ErrEntrySelect"];
				MyMessageBox.Show(this, err, cap, MessageBoxButtons.OK, MessageBoxIcon.Warning, FontScale, LangDocument.Document.DocumentElement);
				return;
			}

			// Normal Query
			{
				string cap = TableMess.Table["AskHeading"];
				string ask = TableMess.Table["AskEntryDelete"];
				if (MyMessageBox.Show(this, ask, cap, MessageBoxButtons.YesNo, MessageBoxIcon.Question, FontScale, LangDocument.Document.DocumentElement) == DialogResult.Yes)
				{
					// The entry is removed straight from the underlying list, and the grid is
					// rebuilt with the first row selected.
					TheList.List.RemoveAt(k);
					ShowList(0);
				}
			}

		}

		private void ShowItem(int k)
		{
			CreditLimitItem item = TheList[k];
			// Data rows start after the heading row and the extra 1, so index 0 lands on row 2
			// when HeadingSize is 1.
			int row = k + (GridList.HeadingSize + 1);

			GridList.FontName = GridList.Font.Name;
			GridList.FontSize = (int)(GridList.Font.Size * 1.0f);
			GridList.FontBold = false;
			GridList.FontItalic = false;
			GridList.FontUnder = false;

			GridList.CellAlignX = LedgerAlignX.Centered;
			GridList[1, row] = item.DateEffective.ToString("d");
			GridList.CellAlignX = LedgerAlignX.Right;
			GridList[2, row] = TextForm.SetDollar(item.Amount, 0, FormInfo);
			GridList.CellAlignX = LedgerAlignX.Left;
			GridList[3, row] = item.Signature;
			// Non-empty notes become a link that GridList_LinkClick opens in a popup. Empty notes
			// leave the cell blank.
			if (item.Notes.Length > 0)
			{
				GridList.SetAsLink(4, row, TableMess.Table["LinkView"]);
			}
			else
			{
				GridList[4, row] = string.Empty;
			}

			// The row height is fitted to the tallest cell just written.
			GridList.YSize(row, GridList.YAuto(row));
		}

		private void ShowList(int select)
		{
			GridList.Suspend();
			GridList.Reset();
			GridList.CanScrollV = true;
			GridList.CanScrollH = true;
			GridList.HotTracking = false;
			GridList.TipActive = false;
			GridList.Effects = true;
			GridList.AutoSelect = LedgerAutoSelect.Row;

			// Select Context
			GridList.FontName = GridList.Font.Name;
			// Headings use 1.25 times the grid font in bold. A 12pt font gives 15.
			GridList.FontSize = (int)(GridList.Font.Size * 1.25f);
			GridList.FontBold = true;
			GridList.FontItalic = false;
			GridList.FontUnder = false;

			GridList.CellAlignX = LedgerAlignX.Left;
			GridList[1, 1] = TableMess.Table["GridDateEffective"];
			GridList[2, 1] = TableMess.Table["GridAmount"];
			GridList[3, 1] = TableMess.Table["GridSignature"];
			GridList[4, 1] = TableMess.Table["GridNotes"];
			GridList.YSize(1, GridList.YAuto(1));
			// HeadingSize is set after the heading row is written, and every later row calculation
			// adds it plus one.
			GridList.HeadingSize = 1;

			int count = TheList.Count;
			if (count > 0)
			{
				// Add the Records
				for (int k = 0; k < count; k++)
				{
					ShowItem(k);
				}
				// With no entries, no selection is set, so ResolveSelect disables Edit and Delete.
				GridList.SelectedY = select;
			}
			ShowSize();
			GridList.Resume();
			ResolveSelect();
		}

		private void ShowSize()
		{
			// Each column gets its fitted width plus the font size as padding. A 12pt font adds 12
			// to every column.
			int sz = (int)GridList.Font.Size;
			GridList.XSize(1, GridList.XAuto(1) + sz);
			GridList.XSize(2, GridList.XAuto(2) + sz);
			GridList.XSize(3, GridList.XAuto(3) + sz);
			GridList.XSize(4, GridList.XAuto(4) + sz);
		}

		private void ResolveSelect()
		{
			// Buttons
			int x = GridList.SelectedY;
			bool enable_add, enable_edit, enable_delete;
			enable_add = true;
			enable_edit = true;
			enable_delete = true;

			if (x == -1)
			{
				enable_edit = false;
				enable_delete = false;
			}
			else
			{
				// With 3 entries, indexes 0 and 1 are locked, and only index 2 can be changed.
				if (x < (TheList.Count - 1))
				{
					// Not last item
					enable_edit = false;
					enable_delete = false;
				}
				else
				{
					// The last entry is also locked once its effective date has passed.
					if (TheList[x].DateEffective < DateTime.Today)
					{
						// Last Item, but past date
						enable_edit = false;
						enable_delete = false;
					}
				}
			}

			PushAdd.Enabled = enable_add;
			PushEdit.Enabled = enable_edit;
			PushDelete.Enabled = enable_delete;
		}

		private DateTime GetDateMin(int index)
		{
			// The lower bound is today, or the previous entry's date if that is later. If the
			// previous entry takes effect in ten days, that date becomes the minimum.
			DateTime min_date = DateTime.Today;
			if (index > 0)
			{
				DateTime prev_date = TheList[index - 1].DateEffective;
				if (min_date < prev_date)
				{
					min_date = prev_date;
				}
			}

			return min_date;
		}

		private DateTime GetDateMax(int index)
		{
			// The upper bound defaults to 2100-01-01 and drops to the next entry's date when one
			// exists. The last entry and a new entry have no next entry, so they keep the default.
			DateTime max_date = new DateTime(2100, 1, 1);
			if (index < TheList.Count - 1)
			{
				DateTime next_date = TheList[index + 1].DateEffective;
				if (max_date > next_date)
				{
					max_date = next_date;
				}
			}

			return max_date;
		}
	}
}
