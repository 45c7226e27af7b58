/*
 * A modal dialog that shows a ledger in a grid and lets the user add, edit and delete its entries
 * through a FormLedgerItem dialog. Load sizes the form, restores saved settings and draws the
 * list. Adding or deleting an entry rebuilds the whole grid through ShowList, while an edit
 * repaints only that row, the footer and the column widths. Grid rows are laid out as one heading
 * row, one row per entry, then one footer row. Closing with OK is refused while the ledger's
 * amount is not zero.
 */
using Library;
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.Xml;

// ACCOUNT LEDGER
namespace MelmeVex
{
    // class
    public class FormLedgerList : Form
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel PanelPush;
        private System.Windows.Forms.Button PushCancel;
        private System.Windows.Forms.Button PushOK;
        private Library.CtrlStringTable TableMess;
        private Library.CtrlLangDocument LangDocument;
        private Library.CtrlLedger GridLedger;
        private System.Windows.Forms.Panel PanelAdd;
        private System.Windows.Forms.Button PushAdd;
        private System.Windows.Forms.Panel PanelEdit;
        private System.Windows.Forms.Button PushEdit;
        private System.Windows.Forms.Panel PanelDelete;
        private System.Windows.Forms.Button PushDelete;
        /// <summary>
        /// Key for the settings file; only the font-scale constructor sets it, and Load and
        /// FormClosing use it.
        /// </summary>
        private string IName;
        public InitFile Init;
        private Sizer TheSizer;
        private float FontScale;
        private NumberFormatInfo FormInfo;
        /// <summary>
        /// Backing value for ReadOnly; Edit passes it on to each FormLedgerItem it opens.
        /// </summary>
        private bool read_only;
        /// <summary>
        /// The ledger being shown and changed; the grid is redrawn from it, never read back into
        /// it.
        /// </summary>
        private LedgerList the_ledger;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormLedgerList));
            this.PanelPush = new System.Windows.Forms.Panel();
            this.PushCancel = new System.Windows.Forms.Button();
            this.PushOK = new System.Windows.Forms.Button();
            this.TableMess = new Library.CtrlStringTable();
            this.LangDocument = new Library.CtrlLangDocument();
            this.GridLedger = new Library.CtrlLedger();
            this.PanelAdd = new System.Windows.Forms.Panel();
            this.PushAdd = new System.Windows.Forms.Button();
            this.PanelEdit = new System.Windows.Forms.Panel();
            this.PanelDelete = new System.Windows.Forms.Panel();
            this.PushEdit = new System.Windows.Forms.Button();
            this.PushDelete = new System.Windows.Forms.Button();
            this.PanelPush.SuspendLayout();
            this.PanelAdd.SuspendLayout();
            this.PanelEdit.SuspendLayout();
            this.PanelDelete.SuspendLayout();
            this.SuspendLayout();

            // PanelPush
            this.PanelPush.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.PanelPush.Controls.Add(this.PushCancel);
            this.PanelPush.Controls.Add(this.PushOK);
            this.PanelPush.Location = new System.Drawing.Point(158, 168);
            this.PanelPush.Name = "PanelPush";
            this.PanelPush.Size = new System.Drawing.Size(156, 24);
            this.PanelPush.TabIndex = 4;

            // PushCancel
            this.PushCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.PushCancel.Location = new System.Drawing.Point(80, 0);
            this.PushCancel.Name = "PushCancel";
            this.PushCancel.Size = new System.Drawing.Size(75, 23);
            this.PushCancel.TabIndex = 1;
            this.PushCancel.Text = "Cancel";
            this.PushCancel.UseVisualStyleBackColor = true;

            // PushOK
            this.PushOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.PushOK.Location = new System.Drawing.Point(0, 0);
            this.PushOK.Name = "PushOK";
            this.PushOK.Size = new System.Drawing.Size(75, 23);
            this.PushOK.TabIndex = 0;
            this.PushOK.Text = "OK";
            this.PushOK.UseVisualStyleBackColor = true;

            // TableMess
            this.TableMess.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.TableMess.Location = new System.Drawing.Point(360, 172);
            this.TableMess.Name = "TableMess";
            this.TableMess.Size = new System.Drawing.Size(52, 16);
            this.TableMess.TabIndex = 5;
            this.TableMess.Table = new Library.StringTable(resources.GetString("TableMess.Table"));
            this.TableMess.TabStop = false;
            this.TableMess.Visible = false;

            // LangDocument
            this.LangDocument.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.LangDocument.Location = new System.Drawing.Point(416, 172);
            this.LangDocument.Name = "LangDocument";
            this.LangDocument.Size = new System.Drawing.Size(52, 16);
            this.LangDocument.TabIndex = 6;
            this.LangDocument.TabStop = false;
            this.LangDocument.Visible = false;

            // GridLedger
            this.GridLedger.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.GridLedger.AutoSelect = Library.LedgerAutoSelect.NONE;
            this.GridLedger.CanScrollH = true;
            this.GridLedger.CanScrollV = true;
            this.GridLedger.CellAlignX = Library.LedgerAlignX.Left;
            this.GridLedger.CellAlignY = Library.LedgerAlignY.Center;
            this.GridLedger.Effects = false;
            this.GridLedger.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.GridLedger.FootnoteSize = 0;
            this.GridLedger.GridLines = Library.LedgerGridLines.NONE;
            this.GridLedger.HeadingSize = 0;
            this.GridLedger.HotTracking = false;
            this.GridLedger.Location = new System.Drawing.Point(4, 4);
            this.GridLedger.Name = "GridLedger";
            this.GridLedger.SelectedX = -1;
            this.GridLedger.SelectedY = -1;
            this.GridLedger.Size = new System.Drawing.Size(380, 160);
            this.GridLedger.TabIndex = 0;
            this.GridLedger.TabStop = false;
            this.GridLedger.TipActive = false;
            this.GridLedger.UseVisualStyleBackColor = false;
            this.GridLedger.CellDoubleClick += new Library.EventLedgerDoubleClick(this.GridLedger_CellDoubleClick);

            // PanelAdd
            this.PanelAdd.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.PanelAdd.Controls.Add(this.PushAdd);
            this.PanelAdd.Location = new System.Drawing.Point(388, 20);
            this.PanelAdd.Name = "PanelAdd";
            this.PanelAdd.Size = new System.Drawing.Size(80, 28);
            this.PanelAdd.TabIndex = 1;

            // PushAdd
            this.PushAdd.Location = new System.Drawing.Point(0, 0);
            this.PushAdd.Name = "PushAdd";
            this.PushAdd.Size = new System.Drawing.Size(75, 23);
            this.PushAdd.TabIndex = 0;
            this.PushAdd.Text = "Add";
            this.PushAdd.Click += new System.EventHandler(this.PushAdd_Click);

            // PanelEdit
            this.PanelEdit.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.PanelEdit.Controls.Add(this.PushEdit);
            this.PanelEdit.Location = new System.Drawing.Point(388, 48);
            this.PanelEdit.Name = "PanelEdit";
            this.PanelEdit.Size = new System.Drawing.Size(80, 28);
            this.PanelEdit.TabIndex = 2;

            // PanelDelete
            this.PanelDelete.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.PanelDelete.Controls.Add(this.PushDelete);
            this.PanelDelete.Location = new System.Drawing.Point(388, 76);
            this.PanelDelete.Name = "PanelDelete";
            this.PanelDelete.Size = new System.Drawing.Size(80, 28);
            this.PanelDelete.TabIndex = 3;

            // PushEdit
            this.PushEdit.Location = new System.Drawing.Point(0, 0);
            this.PushEdit.Name = "PushEdit";
            this.PushEdit.Size = new System.Drawing.Size(75, 23);
            this.PushEdit.TabIndex = 0;
            this.PushEdit.Text = "Edit";
            this.PushEdit.Click += new System.EventHandler(this.PushEdit_Click);

            // PushDelete
            this.PushDelete.Location = new System.Drawing.Point(0, 0);
            this.PushDelete.Name = "PushDelete";
            this.PushDelete.Size = new System.Drawing.Size(75, 23);
            this.PushDelete.TabIndex = 0;
            this.PushDelete.Text = "Delete";
            this.PushDelete.Click += new System.EventHandler(this.PushDelete_Click);

            // FormLedgerList
            this.AcceptButton = this.PushOK;
            this.AutoScaleMode = AutoScaleMode.None;

            this.CancelButton = this.PushCancel;
            this.ClientSize = new System.Drawing.Size(472, 194);
            this.ControlBox = false;
            this.Controls.Add(this.PanelDelete);
            this.Controls.Add(this.PanelEdit);
            this.Controls.Add(this.PanelAdd);
            this.Controls.Add(this.GridLedger);
            this.Controls.Add(this.LangDocument);
            this.Controls.Add(this.TableMess);
            this.Controls.Add(this.PanelPush);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(480, 188);
            this.Name = "FormLedgerList";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Accounting";
            this.Load += this.FormLedgerList_Load;
            this.FormClosing += this.FormLedgerList_FormClosing;
            this.PanelPush.ResumeLayout(false);
            this.PanelAdd.ResumeLayout(false);
            this.PanelEdit.ResumeLayout(false);
            this.PanelDelete.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        // NEW std
        public FormLedgerList(XmlElement e)
        {
            // Builds the controls, registers the two dialog types this form opens with
            // LangDocument, and hands e and the form to LangManager.PushControl. Init, TheSizer,
            // FontScale, FormInfo and the ledger are not set by this constructor.
            this.InitializeComponent();
            LangDocument.Add(new Type[] { typeof(FormMessageBox), typeof(FormLedgerItem) });
            LangManager.PushControl(e, this);
        }

        // NEW spc
        public FormLedgerList(float font_scale, NumberFormatInfo form_info)
        {
            this.InitializeComponent();
            LangDocument.Add(new Type[] { typeof(FormMessageBox), typeof(FormLedgerItem) });
            // Everything Load and the event handlers use is set here, so this is the constructor
            // for showing the form.
            IName = "FormLedgerList.Init";
            Init = new InitFile();
            TheSizer = new Sizer(this);
            FontScale = font_scale;
            FormInfo = form_info;
            the_ledger = new LedgerList();
        }

        // ReadOnly
        public bool ReadOnly
        {
            // Disables Add, Delete and OK but leaves Edit enabled, so entries can still be opened;
            // FormLedgerItem gets the same flag.
            set
            {
                this.read_only = value;
                this.PanelAdd.Enabled = !this.read_only;
                this.PanelDelete.Enabled = !this.read_only;
                this.PushOK.Enabled = !this.read_only;
            }
            get { return this.read_only; }
        }

        // TheLedger
        public LedgerList TheLedger
        {
            // Replacing the ledger does not redraw the grid; only Load and the Add, Edit and
            // Delete handlers do.
            set { this.the_ledger = value; }
            get { return this.the_ledger; }
        }


        //--------
        // EVENTS
        //--------

        // Load
        private void FormLedgerList_Load(object sender, EventArgs e)
        {

            // size form
            TheSizer.Update(FontScale);
            // The form is sized for FontScale before Init.FormLoad restores saved settings, so
            // those settings are applied last.
            TheSizer.FormMin(FontScale);

            // init
            Init.FileLoad(IName);
            Init.FormLoad(this);

            // show
            ShowList(0);
        }

        // FormClosing
        private void FormLedgerList_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The balance check is made only for an OK result; a Cancel close is never blocked.
            string Heading;
            string Mess;

            // show error
            if ((this.DialogResult == DialogResult.OK) && (the_ledger.amount != 0))
            {
                Heading = this.TableMess.Table["ErrHeading"];
                Mess = this.TableMess.Table["ErrBalance"];
                MyMessageBox.Show(this, Mess, Heading, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, FontScale, LangDocument.Document.DocumentElement);
                // Cancelling the close keeps the dialog open, and the settings below are then not
                // saved.
                e.Cancel = true;
            }

            // save
            if (!e.Cancel)
            {
                // Settings are saved only when the form really closes.
                Init.FormSave(this);
                Init.FileSave(IName);
            }
        }

        // CellDoubleClick
        private void GridLedger_CellDoubleClick(int x, int y)
        {
            // ShowList disables Edit for an empty ledger, so a double-click then does nothing.
            if (PushEdit.Enabled)
                PushEdit.PerformClick();
        }

        // Add
        private void PushAdd_Click(object sender, EventArgs e)
        {
            int index;
            LedgerItem item;
            FormLedgerItem fl = new FormLedgerItem(FontScale, FormInfo);
            LangManager.PullControl(this.LangDocument.Document.DocumentElement, fl);
            // Links the child dialog's settings to this form's InitFile.
            fl.Init.Parent = this.Init;
            if (fl.ShowDialog() == DialogResult.OK)
            {
                item = new LedgerItem();
                item.my_number = fl.TextMyNumber.Text;
                item.my_name = fl.TextMyName.Text;
                item.sub_number = fl.TextSubNumber.Text;
                item.sub_name = fl.TextSubName.Text;
                item.amount = fl.TheAmount;
                // list.Add returns the new entry's index, so ShowList selects the entry that was
                // just added.
                index = the_ledger.list.Add(item);
                ShowList(index);
            }
        }

        // Edit
        private void PushEdit_Click(object sender, EventArgs e)
        {

            // number
            int k = this.GridLedger.SelectedY;
            // SelectedY is used directly as the ledger index, the same index ShowList passes when
            // it selects an entry; -1 means no selection.
            if (k == -1)
            {
                string Heading = TableMess.Table["ErrHeading"];
                string Mess = TableMess.Table["ErrEntrySelect"];
                MyMessageBox.Show(this, Mess, Heading, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, FontScale, LangDocument.Document.DocumentElement);
                return;
            }

            // get data
            LedgerItem item = the_ledger[k];
           
            // fill the form
            FormLedgerItem fl = new FormLedgerItem(FontScale, FormInfo);
            LangManager.PullControl(this.LangDocument.Document.DocumentElement, fl);
            fl.Init.Parent = this.Init;
            fl.TextMyNumber.Text = item.my_number;
            fl.TextMyName.Text = item.my_name;
            fl.TextSubNumber.Text = item.sub_number;
            fl.TextSubName.Text = item.sub_name;
            fl.TheAmount = item.amount;
            fl.ReadOnly = this.read_only;

            // execute the form
            if (fl.ShowDialog() == DialogResult.OK)
            {
                item.my_number = fl.TextMyNumber.Text;
                item.my_name = fl.TextMyName.Text;
                item.sub_number = fl.TextSubNumber.Text;
                item.sub_name = fl.TextSubName.Text;
                item.amount = fl.TheAmount;
                // Only the changed row, the footer total and the column widths are redrawn, so the
                // current selection is kept; Suspend and Resume wrap the redraw.
                this.GridLedger.Suspend();
                ShowItem(k);
                ShowFoot();
                ShowSize();
                this.GridLedger.Resume();
            }
        }

        // Delete
        private void PushDelete_Click(object sender, EventArgs e)
        {
            int k = GridLedger.SelectedY;
            if (k == -1)
            {
                string Heading = TableMess.Table["ErrHeading"];
                string Mess = TableMess.Table["ErrEntrySelect"];
                MyMessageBox.Show(this, Mess, Heading, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, FontScale, LangDocument.Document.DocumentElement);
                return;
            }
            string Head = TableMess.Table["AskHeading"];
            string Text = TableMess.Table["AskEntryDelete"];
            if (MyMessageBox.Show(this, Text, Head, MessageBoxButtons.YesNo, MessageBoxIcon.Question, FontScale, LangDocument.Document.DocumentElement) == DialogResult.Yes)
            {
                // After a removal the grid is rebuilt and the first entry is selected. For the
                // last entry, ShowList finds zero items and disables Edit and Delete.
                the_ledger.list.RemoveAt(k);
                ShowList(0);
            }
        }


        //-------
        // SHOW
        //-------


        // header
        private void ShowHead()
        {

            // str font
            GridLedger.FontName = GridLedger.Font.Name;
            // The Font* properties are drawing state used by the cells assigned after them. For
            // example, a 12 pt grid font gives (int)(12 * 1.25) = 15 for the heading.
            GridLedger.FontSize = (int)(GridLedger.Font.Size * 1.25F);
            GridLedger.FontBold = true;
            GridLedger.FontItalic = false;
            GridLedger.FontUnder = false;

            // str align
            GridLedger.CellAlignX = LedgerAlignX.Left;
            GridLedger.CellAlignY = LedgerAlignY.Center;

            // str show
            GridLedger[1, 1] = TableMess.Table["GridAccount"];
            // The heading has text in only two places: column 1 above the account columns 1–4, and
            // column 5 above the amounts.
            GridLedger[5, 1] = TableMess.Table["GridAmount"];

            // adjust header
            GridLedger.YSize(1, GridLedger.YAuto(1));
            // Setting HeadingSize to 1 moves every entry row down by one, which ShowItem and
            // ShowFoot both rely on.
            GridLedger.HeadingSize = 1;
        }

        // footer
        private void ShowFoot()
        {

            // str font
            GridLedger.FontName = GridLedger.Font.Name;
            // ShowFoot reads HeadingSize, so ShowHead must run first.
            GridLedger.FontSize = (int)(GridLedger.Font.Size * 1.0F);
            GridLedger.FontBold = true;
            GridLedger.FontItalic = false;
            GridLedger.FontUnder = false;

            // cell
            int y = GridLedger.HeadingSize + 1 + the_ledger.Count;

            // str align
            GridLedger.CellAlignX = LedgerAlignX.Right;
            GridLedger.CellAlignY = LedgerAlignY.Center;

            // str show
            GridLedger[5, y] = Library.TextForm.SetDollar(the_ledger.amount, 2, this.FormInfo);

            // adjust footer
            GridLedger.YSize(y, GridLedger.YAuto(y));
            GridLedger.FootnoteSize = 1;
        }

        // item
        private void ShowItem(int k, Color c)
        {
            // Sets the back colour for this one row, then restores SystemColors.Control so later
            // rows are unaffected.
            GridLedger.ColorOfBack = c;
            ShowItem(k);
            GridLedger.ColorOfBack = SystemColors.Control;
        }

        // item
        private void ShowItem(int k)
        {

            // get the record
            int i = k + (GridLedger.HeadingSize + 1);
            LedgerItem item = this.the_ledger[k];

            string my_number = item.my_number;
            string my_name = item.my_name;
            string sub_number = item.sub_number;
            string sub_name = item.sub_name;
            string data = Library.TextForm.SetDollar(item.amount, 2, this.FormInfo);

            #region cell adjust
            GridLedger.FontName = GridLedger.Font.Name;
            // Font and alignment are set again before each group of cells because each assignment
            // uses whatever state is current. Columns 1–2 use full size and are centred
            // vertically.
            GridLedger.FontSize = (int)(GridLedger.Font.Size * 1F);
            GridLedger.FontBold = false;
            GridLedger.FontItalic = false;
            GridLedger.FontUnder = false;
            GridLedger.CellAlignY = LedgerAlignY.Center;
            GridLedger.CellAlignX = LedgerAlignX.Center;
            GridLedger[1, i] = my_number;
            GridLedger.CellAlignX = LedgerAlignX.Left;
            GridLedger[2, i] = my_name;
            GridLedger.FontName = GridLedger.Font.Name;
            // The sub-account columns 3–4 use 0.75 of the size (12 pt gives 9) and are
            // bottom-aligned, so they appear as a smaller second line beside the main account.
            GridLedger.FontSize = (int)(GridLedger.Font.Size * 0.75F);
            GridLedger.FontBold = false;
            GridLedger.FontItalic = false;
            GridLedger.FontUnder = false;
            GridLedger.CellAlignY = LedgerAlignY.Bottom;
            GridLedger.CellAlignX = LedgerAlignX.Center;
            GridLedger[3, i] = sub_number;
            GridLedger.CellAlignX = LedgerAlignX.Left;
            GridLedger[4, i] = sub_name;
            GridLedger.FontName = GridLedger.Font.Name;
            GridLedger.FontSize = (int)(GridLedger.Font.Size * 1F);
            GridLedger.FontBold = false;
            GridLedger.FontItalic = false;
            GridLedger.FontUnder = false;
            GridLedger.CellAlignY = LedgerAlignY.Center;
            GridLedger.CellAlignX = LedgerAlignX.Right;
            GridLedger[5, i] = data;
            // The row height is fitted only after all five cells are filled, so the tallest cell
            // sets it.
            GridLedger.YSize(i, GridLedger.YAuto(i));
            #endregion cell adjust
        }

        // list
        private void ShowList(int s)
        {

            // horz-vert scroller
            GridLedger.Suspend();
            // After Reset clears the grid, the scroll, tracking, effects and auto-select options
            // are set again.
            GridLedger.Reset();
            GridLedger.CanScrollV = true;
            GridLedger.CanScrollH = true;
            GridLedger.HotTracking = false;
            GridLedger.TipActive = false;
            GridLedger.Effects = true;
            GridLedger.AutoSelect = LedgerAutoSelect.Selection;

            // header
            ShowHead();

            // items
            int mc = the_ledger.Count;
            // An empty ledger gets only the heading: no footer and no selection, and Edit and
            // Delete are disabled.
            if (mc > 0)
            {
                for (int mi = 0; mi < mc; mi++)
                    ShowItem(mi);

                // footer
                ShowFoot();

                // select
                GridLedger.SelectedY = s;
                PushEdit.Enabled = true;
                PushDelete.Enabled = true;
            }
            else
            {
                PushEdit.Enabled = false;
                PushDelete.Enabled = false;
            }

            // size
            ShowSize();
            GridLedger.Resume();
        }

        // size
        private void ShowSize()
        {
            // Each of the five columns gets its fitted width plus padding equal to the font size
            // in points, truncated. For example, 12 pt adds 12 to every column.
            int t = (int)GridLedger.Font.Size;
            GridLedger.XSize(1, GridLedger.XAuto(1) + t);
            GridLedger.XSize(2, GridLedger.XAuto(2) + t);
            GridLedger.XSize(3, GridLedger.XAuto(3) + t);
            GridLedger.XSize(4, GridLedger.XAuto(4) + t);
            GridLedger.XSize(5, GridLedger.XAuto(5) + t);
        }
    }
}
