/*
 * Shows and edits the dated rate entries stored under one parent record, one grid row per entry
 * and one column per band of the account. ShowList queries the store for the parent's non-deleted
 * RateEntry rows ordered by TheDate into TheStream, and the grid's SelectedY is used as an index
 * into that list. Add and Edit open FormRateEntry limited to a date window between neighbouring
 * entries, then retry until the store accepts the row or the user cancels. Each change sets
 * is_dirty and redraws the list with the changed row selected, and ResolveSelect allows Edit and
 * Delete only for entries dated today or later.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using Library;

namespace MelmeVex
{
	public class FormRateAccount : System.Windows.Forms.Form
	{
		private Library.CtrlLangDocument LangDocument;
		private Library.CtrlStringTable TableMess;
		private System.Windows.Forms.Panel PanelList;
		private System.Windows.Forms.Button PushClose;
		private Library.CtrlLedger GridList;
		private System.Windows.Forms.Button PushEdit;
		private System.Windows.Forms.Button PushAdd;
		private System.Windows.Forms.Button PushDelete;
		private System.ComponentModel.IContainer components = null;

		// Initialization
		string IName;
		public Library.InitFile Init;
		private Library.Sizer TheSizer;
		private float GrowRate;
		private MenuAccount TheAccount;
		private UtilityStore Store;
		private string ParentTable;
		private string ParentGuid;
		/// <summary>
		/// Rows from the last ShowList query in TheDate order; replaced on every redraw, so indexes
		/// taken from it are only valid until the next ShowList.
		/// </summary>
		private ArrayList TheStream;
		/// <summary>
		/// Set after any insert, write or delete that the store accepted, and read by the owner
		/// through IsDirty.
		/// </summary>
		private bool is_dirty;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormRateAccount));
			this.LangDocument = new Library.CtrlLangDocument();
			this.TableMess = new Library.CtrlStringTable();
			this.PanelList = new System.Windows.Forms.Panel();
			this.PushClose = new System.Windows.Forms.Button();
			this.GridList = new Library.CtrlLedger();
			this.PushEdit = new System.Windows.Forms.Button();
			this.PushAdd = new System.Windows.Forms.Button();
			this.PushDelete = new System.Windows.Forms.Button();
			this.PanelList.SuspendLayout();
			this.SuspendLayout();
			// 
			// LangDocument
			// 
			this.LangDocument.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
			this.LangDocument.Location = new System.Drawing.Point(336, 220);
			this.LangDocument.Name = "LangDocument";
			this.LangDocument.Size = new System.Drawing.Size(52, 16);
			this.LangDocument.TabIndex = 5;
			this.LangDocument.TabStop = false;
			this.LangDocument.Visible = false;
			// 
			// TableMess
			// 
			this.TableMess.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
			this.TableMess.Location = new System.Drawing.Point(336, 204);
			this.TableMess.Name = "TableMess";
			this.TableMess.Size = new System.Drawing.Size(52, 16);
			this.TableMess.Table = new Library.StringTable(((string)(resources.GetObject("TableMess.Table"))));
			this.TableMess.TabIndex = 4;
			this.TableMess.TabStop = false;
			this.TableMess.Visible = false;
			// 
			// PanelList
			// 
			this.PanelList.Anchor = (System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.PanelList.Controls.Add(this.PushClose);
			this.PanelList.Controls.Add(this.GridList);
			this.PanelList.Location = new System.Drawing.Point(4, 4);
			this.PanelList.Name = "PanelList";
			this.PanelList.Size = new System.Drawing.Size(316, 236);
			this.PanelList.TabIndex = 0;
			// 
			// PushClose
			// 
			this.PushClose.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.PushClose.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.PushClose.Location = new System.Drawing.Point(120, 212);
			this.PushClose.Name = "PushClose";
			this.PushClose.Size = new System.Drawing.Size(75, 23);
			this.PushClose.TabIndex = 1;
			this.PushClose.Text = "Close";
			// 
			// GridList
			// 
			this.GridList.Anchor = (System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.GridList.AutoSelect = Library.LedgerAutoSelect.Off;
			this.GridList.CanScrollH = true;
			this.GridList.CanScrollV = true;
			this.GridList.CellAlignX = Library.LedgerAlignX.Left;
			this.GridList.CellAlignY = Library.LedgerAlignY.Center;
			this.GridList.Effects = false;
			this.GridList.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.GridList.FootnoteSize = 0;
			this.GridList.GridLines = Library.LedgerGridLines.None;
			this.GridList.HeadingSize = 0;
			this.GridList.HotTracking = false;
			this.GridList.Location = new System.Drawing.Point(4, 4);
			this.GridList.Name = "GridList";
			this.GridList.SelectedX = -1;
			this.GridList.SelectedY = -1;
			this.GridList.Size = new System.Drawing.Size(308, 204);
			this.GridList.TabIndex = 0;
			this.GridList.TabStop = false;
			this.GridList.TipActive = false;
			this.GridList.UseVisualStyleBackColor = false;
			this.GridList.SelectChange += new Library.EventLedgerSelectChange(this.GridList_SelectChange);
			this.GridList.CellDoubleClick += new Library.EventLedgerDoubleClick(this.GridList_CellDoubleClick);
			// 
			// PushEdit
			// 
			this.PushEdit.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
			this.PushEdit.Location = new System.Drawing.Point(324, 44);
			this.PushEdit.Name = "PushEdit";
			this.PushEdit.Size = new System.Drawing.Size(75, 23);
			this.PushEdit.TabIndex = 2;
			this.PushEdit.Text = "Edit";
			this.PushEdit.Click += new System.EventHandler(this.PushEdit_Click);
			// 
			// PushAdd
			// 
			this.PushAdd.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
			this.PushAdd.Location = new System.Drawing.Point(324, 20);
			this.PushAdd.Name = "PushAdd";
			this.PushAdd.Size = new System.Drawing.Size(75, 23);
			this.PushAdd.TabIndex = 1;
			this.PushAdd.Text = "Add";
			this.PushAdd.Click += new System.EventHandler(this.PushAdd_Click);
			// 
			// PushDelete
			// 
			this.PushDelete.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
			this.PushDelete.Location = new System.Drawing.Point(324, 68);
			this.PushDelete.Name = "PushDelete";
			this.PushDelete.Size = new System.Drawing.Size(75, 23);
			this.PushDelete.TabIndex = 3;
			this.PushDelete.Text = "Delete";
			this.PushDelete.Click += new System.EventHandler(this.PushDelete_Click);
			// 
			// FormRateAccount
			// 
			this.AcceptButton = this.PushClose;
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.ClientSize = new System.Drawing.Size(404, 242);
			this.ControlBox = false;
			this.Controls.Add(this.LangDocument);
			this.Controls.Add(this.TableMess);
			this.Controls.Add(this.PanelList);
			this.Controls.Add(this.PushEdit);
			this.Controls.Add(this.PushAdd);
			this.Controls.Add(this.PushDelete);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(420, 240);
			this.Name = "FormRateAccount";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "Rate History";
			this.Load += new System.EventHandler(this.FormRateAccount_Load);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormRateAccount_FormClosing);
			this.PanelList.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Sets up only the controls and their language text from e; none of the data fields are
		/// set here.
		/// </summary>
		public FormRateAccount(XmlElement e)
		{
			InitializeComponent();

			// Adds the message box and entry dialog types so the language document also carries
			// their text, which PushAdd and PushEdit pull into those dialogs.
			LangDocument.Add( 
				typeof(Library.FormMessageBox),
				typeof(FormRateEntry)
				);

			LangManager.PushControl(e,this);
		}

		public FormRateAccount(	float grow_rate,
			MenuAccount the_account,
			UtilityStore store,
			string p_table,
			string p_guid)
		{
			InitializeComponent();

			LangDocument.Add( 
				typeof(Library.FormMessageBox),
				typeof(FormRateEntry)				
				);

			// Key under which Init loads and saves this form's settings on Load and FormClosing.
			IName = "FormRateAccount.Init";

			Init = new Library.InitFile();

			TheSizer = new Library.Sizer(this);

			GrowRate = grow_rate;

			TheAccount = the_account;
			Store = store;
			ParentTable = p_table;
			ParentGuid = p_guid;
			TheStream = new ArrayList();

			is_dirty = false;
		}

		public bool IsDirty
		{
			get
			{
				return is_dirty;
			}
		}

		private void FormRateAccount_Load(object sender, System.EventArgs e)
		{
			TheSizer.Update(GrowRate);
			TheSizer.FormMin(GrowRate);

			Init.FileLoad(IName);
			Init.FormLoad(this);

			ShowList();
		}

		private void FormRateAccount_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			// Settings are saved only when no handler has cancelled the close.
			if (!e.Cancel)
			{
				Init.FormSave(this);
				Init.FileSave(IName);
			}
		}

		private void GridList_SelectChange()
		{
			ResolveSelect();
		}

		private void GridList_CellDoubleClick(int x, int y)
		{
			// A double-click edits only when the selected entry is editable, that is, dated today
			// or later.
			if (PushEdit.Enabled)
				PushEdit.PerformClick();
		}

		private void PushAdd_Click(object sender, System.EventArgs e)
		{
			// New entries must come after the last one and not before today: if the last entry is
			// three days ahead, date_min is the fourth day ahead; if it is in the past, date_min
			// stays today.
			DateTime date_min = DateTime.Today;
			int count = TheStream.Count;
			if (count > 0)
			{
				DateTime max = ((TableBasic)TheStream[count-1])["TheDate"].GetDateTime();
				DateTime date = max.AddDays(1.0).Date;
				if (date_min < date)
					date_min = date;
			}
			DateTime date_max = DateTime.MaxValue;
			FormRateEntry f = new FormRateEntry(GrowRate,TheAccount,date_min,date_max);
			LangManager.PullControl(LangDocument.Document.DocumentElement,f);
			f.Init.Parent = Init;
			RateEntry default_entry = null;
			// Each band starts with the latest entry's rate for its tag, or zero when there are no
			// entries, passed through the band's Validate.
			if (count > 0)
				default_entry = new RateEntry((TableBasic)TheStream[count-1]);
			RateEntry r = new RateEntry(date_min);
			foreach (MenuBand mb in TheAccount.list)
			{
				decimal default_rate = 0.0M;
				if (default_entry != null)
					default_rate = default_entry.GetRate(default_rate,mb.tag);
				r.Add(new RateBand(mb.tag,mb.title,
					mb.Validate(default_rate)));
			}
			f.TheDate = r.date;
			f.TheRate = r.rate;
			TableBasic t;
			// The dialog is reshown after a limit failure so the user can pick another date; a
			// fresh row is cloned on each pass.
			while (true)
			{
				if (f.ShowDialog(this) != DialogResult.OK)
					return;
				t = ((Table)Store.GetTable("RateEntry")).Clone(false);
				DataNetModule.ModuleData.NewInternals(t);
				t["Extension"].MyData = "Internal";
				t.New();
				t.ParentTable = ParentTable;
				t.ParentGuid = ParentGuid;
				t["TheDate"].MyData = f.TheDate;
				t["TheRate"].MyData = f.TheRate;

				// This is only the change description given to the store.
				string s = String.Compare(t.ParentTable,"RateAccount",true) == 0 ? "Rate History Account" : t.ParentTable;
				string desc = "Add to \""+s+"\" {"+t.ParentTable+"="+t.ParentGuid+"}";
				ArrayList limit = new ArrayList();
				// The limit query selects non-deleted rows of the same parent on the same date;
				// the parent guid has single quotes doubled to stay inside its literal, and the
				// date sits between # delimiters.
				limit.Add(new TableLimit(1,1,"SELECT MyGuid FROM "+t.MyName+" "+
					"WHERE IsDeleted = 0 "+
					"AND ParentGuid = '"+(t.ParentGuid ?? String.Empty).Replace("'","''")+"' "+
					"AND TheDate = #"+MyConvert.ToString(t["TheDate"].GetDateTime())+"#"));
				try
				{
					Store.Insert(t,Store.Signature,desc,limit);
					is_dirty = true;
				}
				catch (Exception x)
				{
					// A failure is treated as that limit check only when its message contains both
					// "Table" and "limit"; any other exception is rethrown.
					if (x.Message.IndexOf("Table") != -1
						&& x.Message.IndexOf("limit") != -1)
					{
						string heading = TableMess.Table["ErrHeading"];
						string text = TableMess.Table["ErrLimit"];
						MyMessageBox.Show(this,text,heading,MessageBoxButtons.OK,MessageBoxIcon.Asterisk,GrowRate,LangDocument.Document.DocumentElement);
						continue;
					}
					throw;
				}
				break;
			}
			ShowList(t.MyGuid);
		}

		private void PushEdit_Click(object sender, System.EventArgs e)
		{
			int index = GridList.SelectedY;
			TableBasic t = (TableBasic)TheStream[index];

			// The allowed window is bounded by both neighbours: after the previous entry (and not
			// before today) and at most the day before the next entry, unbounded when this is the
			// last one.
			DateTime date_min = DateTime.Today;
			if (index > 0)
			{
				DateTime max = ((TableBasic)TheStream[index-1])["TheDate"].GetDateTime();
				DateTime date = max.AddDays(1.0).Date;
				if (date_min < date)
					date_min = date;
			}
			DateTime date_max = DateTime.MaxValue;
			int count = TheStream.Count;
			if (count > index+1)
			{
				DateTime min = ((TableBasic)TheStream[index+1])["TheDate"].GetDateTime();
				DateTime date = min.AddDays(-1.0).Date;
				if (date_max > date)
					date_max = date;
			}
			FormRateEntry f = new FormRateEntry(GrowRate,TheAccount,date_min,date_max);
			LangManager.PullControl(LangDocument.Document.DocumentElement,f);
			f.Init.Parent = Init;
			// Snapshot of the row before editing, compared after the dialog so an unchanged row is
			// not written.
			string before = t.MarkupOut(TableModeMarkup.Copy);
			f.TheDate = t["TheDate"].GetDateTime();
			f.TheRate = t["TheRate"].GetString();
			while (true)
			{
				// The dialog reporting no change ends the edit without writing anything.
				if (f.ShowDialog(this) != DialogResult.OK || !f.IsDirty)
					return;
				t["TheDate"].MyData = f.TheDate;
				t["TheRate"].MyData = f.TheRate;
				string after = t.MarkupOut(TableModeMarkup.Copy);
				if (before == after)
					return;
				string desc = "Update";
				ArrayList limit = new ArrayList();
				limit.Add(new TableLimit(1,1,"SELECT MyGuid FROM "+t.MyName+" "+
					"WHERE IsDeleted = 0 "+
					"AND ParentGuid = '"+(t.ParentGuid ?? String.Empty).Replace("'","''")+"' "+
					"AND TheDate = #"+MyConvert.ToString(t["TheDate"].GetDateTime())+"#"));
				try
				{
					Store.Write(t,Store.Signature,desc,limit);
					is_dirty = true;
				}
				catch (Exception x)
				{
					if (x.Message.IndexOf("Table") != -1
						&& x.Message.IndexOf("limit") != -1)
					{
						// The row goes back to what the store holds, so a cancel leaves no
						// unsaved date or rate in it.
						Store.Read(t);
						string heading = TableMess.Table["ErrHeading"];
						string text = TableMess.Table["ErrLimit"];
						MyMessageBox.Show(this,text,heading,MessageBoxButtons.OK,MessageBoxIcon.Asterisk,GrowRate,LangDocument.Document.DocumentElement);
						continue;
					}
					throw;
				}
				break;
			}
			ShowList(t.MyGuid);
		}

		private void PushDelete_Click(object sender, System.EventArgs e)
		{
			string heading = TableMess.Table["AskHeading"];
			string text = TableMess.Table["AskDelete"];
			if (MyMessageBox.Show(this,text,heading,MessageBoxButtons.YesNo,MessageBoxIcon.Question,GrowRate,LangDocument.Document.DocumentElement) == DialogResult.Yes)
			{
				int index = GridList.SelectedY;
				TableBasic t = (TableBasic)TheStream[index];
				string desc = "Delete";
				// No limit is passed for a delete. The deleted guid no longer appears in the
				// redrawn list, so ShowList selects the last row.
				Store.Delete(t,Store.Signature,desc,null);
				is_dirty = true;
				ShowList(t.MyGuid);
			}
		}

		private void ResolveSelect()
		{
			bool b = false;
			int index = GridList.SelectedY;
			if (index != -1)
			{
				TableBasic t = (TableBasic)TheStream[index];
				DateTime now = DateTime.Today;
				DateTime d = t["TheDate"].GetDateTime();
				// An entry dated today still counts as editable; only earlier dates disable Edit
				// and Delete.
				if (d >= now)
					b = true;
			}
			PushEdit.Enabled = b;
			PushDelete.Enabled = b;
		}

		private void ShowList()
		{
			ShowList(String.Empty);
		}

		private void ShowList(string guid)
		{
			GridList.Suspend();
			GridList.Reset();
			GridList.CanScrollV = true;
			GridList.CanScrollH = true;
			GridList.HotTracking = false;
			GridList.TipActive = false;
			GridList.Effects = true;
			GridList.AutoSelect = LedgerAutoSelect.ByRow;
			int x;
			int y;

			string date_name = TableMess.Table["GridDate"];
			string rate_name = TableMess.Table["GridRate"];

			GridList.FontName = GridList.Font.Name;
			// Heading font is 15% larger, truncated: a 12 point grid font gives 13.8, so 13.
			GridList.FontSize = (int)(GridList.Font.Size*1.15F);
			GridList.FontBold = true;
			GridList.FontItalic = false;
			GridList.FontUnder = false;
			GridList.CellAlignX = LedgerAlignX.Center;
			// Row 1 is the heading; column 1 holds dates and column 2+y the band with index y,
			// titled by the band or by the shared rate caption when it has no title.
			GridList[1,1] = date_name;
			for (y = 0 ; y < TheAccount.Count ; ++y)
			{
				MenuBand mb = TheAccount[y];
				if (mb.title.Length > 0)
					GridList[2+y,1] = mb.title;
				else
					GridList[2+y,1] = rate_name;
			}
			GridList.YSize(1,GridList.YAuto(1));
			GridList.HeadingSize = 1;

			TableBasic table = Store.GetTable("RateEntry");
			// Single quotes in the parent guid are doubled so it stays inside the filter's string
			// literal.
			string filter = "IsDeleted = 0 AND ParentGuid = '"+(ParentGuid ?? String.Empty).Replace("'","''")+"'";
			string order = "TheDate";
			ArrayList q = new ArrayList();
			q.Add(new QueryItem(table,filter,order));
			TheStream = Store.Query(q);

			int items = TheStream.Count;
			if (items > 0)
			{
				GridList.FontName = GridList.Font.Name;
				GridList.FontSize = (int)(GridList.Font.Size*1.0F);
				GridList.FontBold = false;
				GridList.FontItalic = false;
				GridList.FontUnder = false;
				DateTime now = DateTime.Today;
				// Selection defaults to the last entry unless a row's guid matches the one passed
				// in, compared without case.
				int index = items-1;
				for (y = 0 ; y < items ; ++y)
				{
					// Stream entry y is drawn at grid row y+2 with one heading row, while
					// SelectedY is set to y itself and BringIntoView gets the grid row.
					int i = y+(GridList.HeadingSize+1);
					TableBasic t = (TableBasic)TheStream[y];
					// Entries dated before today are drawn in the grey text colour, matching
					// ResolveSelect's rule that they cannot be edited.
					if (t["TheDate"].GetDateTime() < now)
						GridList.ColorOfText = Color.FromKnownColor(KnownColor.GrayText);
					else
						GridList.ColorOfText = GridList.ForeColor;
					ShowItem(i,t);
					if (String.Compare(guid,t.MyGuid,true) == 0)
						index = y;
				}
				GridList.SelectedY = index;
				GridList.BringIntoView(1,index+(GridList.HeadingSize+1));
			}
			// Runs even with no entries, so Edit and Delete are disabled when the list is empty.
			ResolveSelect();

			// Each column is widened by one font size beyond its automatic width.
			int space = (int)(GridList.Font.Size*1.0F);
			GridList.XSize(1,GridList.XAuto(1)+space);
			for (x = 0 ; x < TheAccount.Count ; ++x)
			{
				GridList.XSize(2+x,GridList.XAuto(2+x)+space);
			}

			GridList.Resume();
		}

		private void ShowItem(int i, TableBasic t)
		{
			RateEntry r = new RateEntry(t);
			int y;

			GridList.CellAlignX = LedgerAlignX.Center;
			GridList[1,i] = r.date.ToString("d");

			GridList.CellAlignX = LedgerAlignX.Right;
			for (y = 0 ; y < TheAccount.Count ; ++y)
			{
				MenuBand mb = TheAccount[y];
				// A band whose tag the entry lacks shows an empty cell; otherwise its rate is
				// shown with two decimal places.
				int index = r.Find(mb.tag);
				if (index == -1)
					GridList[2+y,i] = String.Empty;
				else
					GridList[2+y,i] = Library.TextForm.SetPercent(r[index].rate,2);
			}
			GridList.YSize(i,GridList.YAuto(i));
		}
	}
}
