namespace MelmeVex
{
	partial class FormCreditLimitList
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormCreditLimitList));
			this.PanelDelete = new System.Windows.Forms.Panel();
			this.PushDelete = new System.Windows.Forms.Button();
			this.PanelEdit = new System.Windows.Forms.Panel();
			this.PushEdit = new System.Windows.Forms.Button();
			this.PanelAdd = new System.Windows.Forms.Panel();
			this.PushAdd = new System.Windows.Forms.Button();
			this.LangDocument = new Library.CtrlLangDocument();
			this.TableMess = new Library.CtrlStringTable();
			this.PanelGrid = new System.Windows.Forms.Panel();
			this.PanelPush = new System.Windows.Forms.Panel();
			this.PushCancel = new System.Windows.Forms.Button();
			this.PushOK = new System.Windows.Forms.Button();
			this.GridList = new Library.CtrlLedger();
			this.PanelDelete.SuspendLayout();
			this.PanelEdit.SuspendLayout();
			this.PanelAdd.SuspendLayout();
			this.PanelGrid.SuspendLayout();
			this.PanelPush.SuspendLayout();
			this.SuspendLayout();
			// 
			// PanelDelete
			// 
			this.PanelDelete.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.PanelDelete.Controls.Add(this.PushDelete);
			this.PanelDelete.Location = new System.Drawing.Point(384, 64);
			this.PanelDelete.Name = "PanelDelete";
			this.PanelDelete.Size = new System.Drawing.Size(76, 28);
			this.PanelDelete.TabIndex = 3;
			// 
			// PushDelete
			// 
			this.PushDelete.Location = new System.Drawing.Point(0, 0);
			this.PushDelete.Name = "PushDelete";
			this.PushDelete.Size = new System.Drawing.Size(75, 23);
			this.PushDelete.TabIndex = 0;
			this.PushDelete.Text = "Delete";
			this.PushDelete.Click += new System.EventHandler(this.PushDelete_Click);
			// 
			// PanelEdit
			// 
			this.PanelEdit.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.PanelEdit.Controls.Add(this.PushEdit);
			this.PanelEdit.Location = new System.Drawing.Point(384, 36);
			this.PanelEdit.Name = "PanelEdit";
			this.PanelEdit.Size = new System.Drawing.Size(76, 28);
			this.PanelEdit.TabIndex = 2;
			// 
			// PushEdit
			// 
			this.PushEdit.Location = new System.Drawing.Point(0, 0);
			this.PushEdit.Name = "PushEdit";
			this.PushEdit.Size = new System.Drawing.Size(75, 23);
			this.PushEdit.TabIndex = 0;
			this.PushEdit.Text = "Edit";
			this.PushEdit.Click += new System.EventHandler(this.PushEdit_Click);
			// 
			// PanelAdd
			// 
			this.PanelAdd.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.PanelAdd.Controls.Add(this.PushAdd);
			this.PanelAdd.Location = new System.Drawing.Point(384, 8);
			this.PanelAdd.Name = "PanelAdd";
			this.PanelAdd.Size = new System.Drawing.Size(76, 28);
			this.PanelAdd.TabIndex = 1;
			// 
			// PushAdd
			// 
			this.PushAdd.Location = new System.Drawing.Point(0, 0);
			this.PushAdd.Name = "PushAdd";
			this.PushAdd.Size = new System.Drawing.Size(75, 23);
			this.PushAdd.TabIndex = 0;
			this.PushAdd.Text = "Add";
			this.PushAdd.Click += new System.EventHandler(this.PushAdd_Click);
			// 
			// LangDocument
			// 
			this.LangDocument.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.LangDocument.Location = new System.Drawing.Point(404, 180);
			this.LangDocument.Name = "LangDocument";
			this.LangDocument.Size = new System.Drawing.Size(52, 16);
			this.LangDocument.TabIndex = 5;
			this.LangDocument.TabStop = false;
			this.LangDocument.Visible = false;
			// 
			// TableMess
			// 
			this.TableMess.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.TableMess.Location = new System.Drawing.Point(404, 164);
			this.TableMess.Name = "TableMess";
			this.TableMess.Size = new System.Drawing.Size(52, 16);
			this.TableMess.TabIndex = 4;
			this.TableMess.Table = new Library.StringTable(resources.GetString("TableMess.Table"));
			this.TableMess.TabStop = false;
			this.TableMess.Visible = false;
			// 
			// PanelGrid
			// 
			this.PanelGrid.Anchor = ((System.Windows.Forms.AnchorStyles) ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.PanelGrid.Controls.Add(this.PanelPush);
			this.PanelGrid.Controls.Add(this.GridList);
			this.PanelGrid.Location = new System.Drawing.Point(4, 4);
			this.PanelGrid.Name = "PanelGrid";
			this.PanelGrid.Size = new System.Drawing.Size(376, 196);
			this.PanelGrid.TabIndex = 0;
			// 
			// PanelPush
			// 
			this.PanelPush.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom)));
			this.PanelPush.Controls.Add(this.PushCancel);
			this.PanelPush.Controls.Add(this.PushOK);
			this.PanelPush.Location = new System.Drawing.Point(112, 172);
			this.PanelPush.Name = "PanelPush";
			this.PanelPush.Size = new System.Drawing.Size(156, 24);
			this.PanelPush.TabIndex = 1;
			// 
			// PushCancel
			// 
			this.PushCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.PushCancel.Location = new System.Drawing.Point(80, 0);
			this.PushCancel.Name = "PushCancel";
			this.PushCancel.Size = new System.Drawing.Size(75, 23);
			this.PushCancel.TabIndex = 1;
			this.PushCancel.Text = "Cancel";
			this.PushCancel.UseVisualStyleBackColor = true;
			// 
			// PushOK
			// 
			this.PushOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.PushOK.Location = new System.Drawing.Point(0, 0);
			this.PushOK.Name = "PushOK";
			this.PushOK.Size = new System.Drawing.Size(75, 23);
			this.PushOK.TabIndex = 0;
			this.PushOK.Text = "OK";
			this.PushOK.UseVisualStyleBackColor = true;
			// 
			// GridList
			// 
			this.GridList.Anchor = ((System.Windows.Forms.AnchorStyles) ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.GridList.AutoSelect = Library.LedgerAutoSelect.None;
			this.GridList.CanScrollH = true;
			this.GridList.CanScrollV = true;
			this.GridList.CellAlignX = Library.LedgerAlignX.Left;
			this.GridList.CellAlignY = Library.LedgerAlignY.Center;
			this.GridList.Effects = false;
			this.GridList.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
			this.GridList.FootnoteSize = 0;
			this.GridList.GridLines = Library.LedgerGridLines.None;
			this.GridList.HeadingSize = 0;
			this.GridList.HotTracking = false;
			this.GridList.Location = new System.Drawing.Point(0, 0);
			this.GridList.Name = "GridList";
			this.GridList.SelectedX = -1;
			this.GridList.SelectedY = -1;
			this.GridList.Size = new System.Drawing.Size(376, 168);
			this.GridList.TabIndex = 0;
			this.GridList.TabStop = false;
			this.GridList.TipActive = false;
			this.GridList.UseVisualStyleBackColor = false;
			this.GridList.SelectChange += new Library.EventLedgerSelectChange(this.GridList_SelectChange);
			this.GridList.CellDoubleClick += new Library.EventLedgerDoubleClick(this.GridList_CellDoubleClick);
			this.GridList.LinkClick += new Library.EventLedgerLinkClick(this.GridList_LinkClick);
			// 
			// FormCreditLimitList
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.ClientSize = new System.Drawing.Size(464, 202);
			this.ControlBox = false;
			this.Controls.Add(this.PanelGrid);
			this.Controls.Add(this.PanelDelete);
			this.Controls.Add(this.PanelEdit);
			this.Controls.Add(this.PanelAdd);
			this.Controls.Add(this.LangDocument);
			this.Controls.Add(this.TableMess);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(480, 200);
			this.Name = "FormCreditLimitList";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "Credit Limit Log";
			this.Load += new System.EventHandler(this.FormCreditLimitList_Load);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormCreditLimitList_FormClosing);
			this.PanelDelete.ResumeLayout(false);
			this.PanelEdit.ResumeLayout(false);
			this.PanelAdd.ResumeLayout(false);
			this.PanelGrid.ResumeLayout(false);
			this.PanelPush.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.Panel PanelDelete;
		private System.Windows.Forms.Button PushDelete;
		private System.Windows.Forms.Panel PanelEdit;
		private System.Windows.Forms.Button PushEdit;
		private System.Windows.Forms.Panel PanelAdd;
		private System.Windows.Forms.Button PushAdd;
		private Library.CtrlLangDocument LangDocument;
		private Library.CtrlStringTable TableMess;
		private System.Windows.Forms.Panel PanelGrid;
		private System.Windows.Forms.Panel PanelPush;
		private System.Windows.Forms.Button PushCancel;
		private System.Windows.Forms.Button PushOK;
		private Library.CtrlLedger GridList;
	}
}
