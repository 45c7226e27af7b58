/*
 * Edits one approval record in a fixed dialog: requested and resolved dates, approved or denied
 * result, signature, reason and notes. Callers build it with the font-scale constructor, fill it
 * through TheItem or the single properties, show it modally, and read TheItem back after OK. The
 * date setters recompute the day count, and the result setters enable or clear the reason box, so
 * the text boxes follow the stored values. On OK the closing handler demands a reason for a denied
 * item, and any close that is not cancelled saves the window settings that Load restored.
 */
namespace MelmeVex
{
  using System;
  using System.Drawing;

  using DataNetCommon;
  using Library;

  public class FormApprovalItem : System.Windows.Forms.Form
  {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    private CtrlStringTable TableMess;
    private System.Windows.Forms.Button PushCancel;
    private System.Windows.Forms.Button PushOK;
    private CtrlLangDocument LangDocument;
    private System.Windows.Forms.Label LabelDateRequested;
    private System.Windows.Forms.Label LabelDateResolved;
    private System.Windows.Forms.Label LabelDays;
    private System.Windows.Forms.Label LabelResult;
    private System.Windows.Forms.Label LabelSignature;
    private System.Windows.Forms.Label LabelReason;
    private System.Windows.Forms.Label PeekNotes;
    private System.Windows.Forms.Button PushNotes;
    public System.Windows.Forms.TextBox TextReason;
    public System.Windows.Forms.TextBox TextSignature;
    private System.Windows.Forms.RadioButton RadioApproved;
    private System.Windows.Forms.RadioButton RadioDenied;
    public System.Windows.Forms.TextBox TextDateRequested;
    public System.Windows.Forms.TextBox TextDateResolved;
    public System.Windows.Forms.TextBox TextDays;

    private string IName;
    public InitFile Init;
    private Sizer TheSizer;
    private float FontScale;
    private GlyphHover hover;

    private DateTime date_requested;
    private DateTime date_resolved;
    private string the_notes;

    public string ReviewGuid;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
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
      TableMess = new Library.CtrlStringTable();
      PushCancel = new System.Windows.Forms.Button();
      PushOK = new System.Windows.Forms.Button();
      LangDocument = new Library.CtrlLangDocument();
      LabelDateRequested = new System.Windows.Forms.Label();
      LabelDateResolved = new System.Windows.Forms.Label();
      LabelDays = new System.Windows.Forms.Label();
      LabelResult = new System.Windows.Forms.Label();
      LabelSignature = new System.Windows.Forms.Label();
      LabelReason = new System.Windows.Forms.Label();
      PeekNotes = new System.Windows.Forms.Label();
      PushNotes = new System.Windows.Forms.Button();
      TextReason = new System.Windows.Forms.TextBox();
      TextSignature = new System.Windows.Forms.TextBox();
      RadioApproved = new System.Windows.Forms.RadioButton();
      RadioDenied = new System.Windows.Forms.RadioButton();
      TextDateRequested = new System.Windows.Forms.TextBox();
      TextDateResolved = new System.Windows.Forms.TextBox();
      TextDays = new System.Windows.Forms.TextBox();
      this.SuspendLayout();
      // 
      // TableMess
      // 
      TableMess.Location = new System.Drawing.Point(4, 64);
      TableMess.Name = "TableMess";
      TableMess.Size = new System.Drawing.Size(52, 16);
      TableMess.TabIndex = 17;
      TableMess.Table = new Library.StringTable(
        "<StringTable>"+
        "<ErrHeading Text=\"Error\" />"+
        "<ErrReason Text=\"Enter the reason\" />"+
        "</StringTable>");
      TableMess.TabStop = false;
      TableMess.Visible = false;
      // 
      // PushCancel
      // 
      PushCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      PushCancel.Location = new System.Drawing.Point(400, 72);
      PushCancel.Name = "PushCancel";
      PushCancel.Size = new System.Drawing.Size(73, 23);
      PushCancel.TabIndex = 16;
      PushCancel.Text = "Cancel";
      // 
      // PushOK
      // 
      PushOK.DialogResult = System.Windows.Forms.DialogResult.OK;
      PushOK.Location = new System.Drawing.Point(324, 72);
      PushOK.Name = "PushOK";
      PushOK.Size = new System.Drawing.Size(73, 23);
      PushOK.TabIndex = 15;
      PushOK.Text = "OK";
      // 
      // LangDocument
      // 
      LangDocument.Location = new System.Drawing.Point(4, 80);
      LangDocument.Name = "LangDocument";
      LangDocument.Size = new System.Drawing.Size(52, 16);
      LangDocument.TabIndex = 18;
      LangDocument.TabStop = false;
      LangDocument.Visible = false;
      // 
      // LabelDateRequested
      // 
      LabelDateRequested.Location = new System.Drawing.Point(8, 8);
      LabelDateRequested.Name = "LabelDateRequested";
      LabelDateRequested.Size = new System.Drawing.Size(100, 16);
      LabelDateRequested.TabIndex = 0;
      LabelDateRequested.Text = "Date Requested";
      // 
      // LabelDateResolved
      // 
      LabelDateResolved.Location = new System.Drawing.Point(124, 8);
      LabelDateResolved.Name = "LabelDateResolved";
      LabelDateResolved.Size = new System.Drawing.Size(100, 16);
      LabelDateResolved.TabIndex = 2;
      LabelDateResolved.Text = "Date Resolved";
      // 
      // LabelDays
      // 
      LabelDays.Location = new System.Drawing.Point(232, 8);
      LabelDays.Name = "LabelDays";
      LabelDays.Size = new System.Drawing.Size(56, 16);
      LabelDays.TabIndex = 4;
      LabelDays.Text = "Days";
      // 
      // LabelResult
      // 
      LabelResult.Location = new System.Drawing.Point(296, 8);
      LabelResult.Name = "LabelResult";
      LabelResult.Size = new System.Drawing.Size(100, 16);
      LabelResult.TabIndex = 6;
      LabelResult.Text = "Result";
      // 
      // LabelSignature
      // 
      LabelSignature.Location = new System.Drawing.Point(400, 8);
      LabelSignature.Name = "LabelSignature";
      LabelSignature.Size = new System.Drawing.Size(100, 16);
      LabelSignature.TabIndex = 9;
      LabelSignature.Text = "Signature";
      // 
      // LabelReason
      // 
      LabelReason.Location = new System.Drawing.Point(544, 8);
      LabelReason.Name = "LabelReason";
      LabelReason.Size = new System.Drawing.Size(100, 16);
      LabelReason.TabIndex = 11;
      LabelReason.Text = "Reason";
      // 
      // PeekNotes
      // 
      PeekNotes.Location = new System.Drawing.Point(768, 32);
      PeekNotes.Name = "PeekNotes";
      PeekNotes.Size = new System.Drawing.Size(16, 24);
      PeekNotes.TabIndex = 14;
      PeekNotes.Click += new System.EventHandler(this.PeekNotes_Click);
      // 
      // PushNotes
      // 
      PushNotes.Location = new System.Drawing.Point(692, 32);
      PushNotes.Name = "PushNotes";
      PushNotes.Size = new System.Drawing.Size(73, 23);
      PushNotes.TabIndex = 13;
      PushNotes.Text = "Notes";
      PushNotes.Click += new System.EventHandler(this.PushNotes_Click);
      // 
      // TextReason
      // 
      TextReason.Location = new System.Drawing.Point(544, 32);
      TextReason.MaxLength = 40;
      TextReason.Name = "TextReason";
      TextReason.Size = new System.Drawing.Size(140, 20);
      TextReason.TabIndex = 12;
      // 
      // TextSignature
      // 
      TextSignature.Location = new System.Drawing.Point(400, 32);
      TextSignature.Name = "TextSignature";
      TextSignature.ReadOnly = true;
      TextSignature.Size = new System.Drawing.Size(140, 20);
      TextSignature.TabIndex = 10;
      TextSignature.TabStop = false;
      // 
      // RadioApproved
      // 
      RadioApproved.Location = new System.Drawing.Point(296, 24);
      RadioApproved.Name = "RadioApproved";
      RadioApproved.Size = new System.Drawing.Size(100, 20);
      RadioApproved.TabIndex = 7;
      RadioApproved.TabStop = true;
      RadioApproved.Text = "Approved";
      RadioApproved.UseVisualStyleBackColor = true;
      RadioApproved.CheckedChanged += new System.EventHandler(this.RadioApproved_CheckedChanged);
      // 
      // RadioDenied
      // 
      RadioDenied.Location = new System.Drawing.Point(296, 44);
      RadioDenied.Name = "RadioDenied";
      RadioDenied.Size = new System.Drawing.Size(100, 20);
      RadioDenied.TabIndex = 8;
      RadioDenied.TabStop = true;
      RadioDenied.Text = "Denied";
      RadioDenied.UseVisualStyleBackColor = true; 
      RadioDenied.CheckedChanged += new System.EventHandler(this.RadioDenied_CheckedChanged);
      // 
      // TextDateRequested
      // 
      TextDateRequested.Location = new System.Drawing.Point(8, 32);
      TextDateRequested.Name = "TextDateRequested";
      TextDateRequested.ReadOnly = true;
      TextDateRequested.Size = new System.Drawing.Size(108, 20);
      TextDateRequested.TabIndex = 1;
      TextDateRequested.TabStop = false;
      // 
      // TextDateResolved
      // 
      TextDateResolved.Location = new System.Drawing.Point(120, 32);
      TextDateResolved.Name = "TextDateResolved";
      TextDateResolved.ReadOnly = true;
      TextDateResolved.Size = new System.Drawing.Size(108, 20);
      TextDateResolved.TabIndex = 3;
      TextDateResolved.TabStop = false;
      // 
      // TextDays
      // 
      TextDays.Location = new System.Drawing.Point(232, 32);
      TextDays.Name = "TextDays";
      TextDays.ReadOnly = true;
      TextDays.Size = new System.Drawing.Size(56, 20);
      TextDays.TabIndex = 5;
      TextDays.TabStop = false;
      // 
      // FormApprovalItem
      // 
      this.AcceptButton = PushOK;
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
      this.CancelButton = PushCancel;
      this.ClientSize = new System.Drawing.Size(790, 100);
      this.ControlBox = false;
      this.Controls.Add(TextDays);
      this.Controls.Add(TextDateResolved);
      this.Controls.Add(TextDateRequested);
      this.Controls.Add(RadioDenied);
      this.Controls.Add(RadioApproved);
      this.Controls.Add(TextSignature);
      this.Controls.Add(TextReason);
      this.Controls.Add(PeekNotes);
      this.Controls.Add(PushNotes);
      this.Controls.Add(LabelReason);
      this.Controls.Add(LabelSignature);
      this.Controls.Add(LabelResult);
      this.Controls.Add(LabelDays);
      this.Controls.Add(LabelDateResolved);
      this.Controls.Add(LabelDateRequested);
      this.Controls.Add(TableMess);
      this.Controls.Add(PushCancel);
      this.Controls.Add(PushOK);
      this.Controls.Add(LangDocument);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "FormApprovalItem";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
      this.Text = "Pending Result";
      this.Load += new System.EventHandler(this.FormApprovalItem_Load);
      this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormApprovalItem_FormClosing);
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    /// <summary>
    /// Builds the controls and applies the language text in e. Init, TheSizer, hover and the
    /// default values stay unset, and Load relies on them, so only the font-scale constructor
    /// prepares a form for display.
    /// </summary>
    public FormApprovalItem(System.Xml.XmlElement e)
    {
      InitializeComponent();

      // manage language
      LangDocument.Add(
        typeof(Library.FormMessageBox),
        typeof(Library.FormEditNotes),
        typeof(Library.FormPeekNotes)
        );
      LangManager.PushControl(e, this);
    }

    public FormApprovalItem(float font_scale)
    {
      InitializeComponent();

      LangDocument.Add(
        typeof(Library.FormMessageBox),
        typeof(Library.FormEditNotes),
        typeof(Library.FormPeekNotes)
        );

      // file name
      IName = "FormApprovalList.Init";

      // size manager
      Init = new InitFile();
      TheSizer = new Library.Sizer(this);
      FontScale = font_scale;

      // The notes glyph is drawn at the same font scale the sizer uses, so it matches the scaled
      // layout.
      PeekNotes.Image = GlyphDraw.Notes(font_scale, 12, 20);

      // subroutines
      hover = new GlyphHover();
      hover.Hook(PeekNotes);

      // default values
      DateTime d = DateTime.Now;
      // Both dates start as the same moment, so Days shows 0. Approved starts checked, which
      // disables the reason box. Empty notes hide PeekNotes.
      DateRequested = d;
      DateResolved = d;
      IsApproved = true;
      TheNotes = string.Empty;
      ReviewGuid = string.Empty;
    }

    #region Subroutines

    public DateTime DateRequested
    {
      get
      {
        return date_requested;
      }
      set
      {
        date_requested = value;
        // A value with zero ticks, the default DateTime, counts as unset and shows as blank.
        // Otherwise the general short date and time pattern of the current culture is used.
        TextDateRequested.Text = (date_requested.Ticks==0L) ? string.Empty : date_requested.ToString("g");
        // ResolveDays reads both stored dates, so the two dates can be set one at a time in either
        // order.
        ResolveDays();
      }
    }

    public DateTime DateResolved
    {
      get
      {
        return date_resolved;
      }
      set
      {
        date_resolved = value;
        TextDateResolved.Text = (date_resolved.Ticks==0L) ? string.Empty : date_resolved.ToString("g");
        ResolveDays();
      }
    }

    public bool IsApproved
    {
      get
      {
        return RadioApproved.Checked;
      }
      set
      {
        // Both radios are set explicitly rather than relying on grouping alone. The explicit
        // ResolveReason call covers the case where Checked did not change, so no CheckedChanged
        // event fires.
        if (value)
        {
          RadioApproved.Checked = true;
          RadioDenied.Checked = false;
        }
        else
        {
          RadioApproved.Checked = false;
          RadioDenied.Checked = true;
        }
        ResolveReason();
      }
    }

    public string Signature
    {
      get
      {
        return TextSignature.Text;
      }
      set
      {
        TextSignature.Text = value;
      }
    }

    public string Reason
    {
      get
      {
        return TextReason.Text;
      }
      set
      {
        // While the item is approved the box is disabled and the value is dropped, so IsApproved
        // must be set before Reason.
        if (TextReason.Enabled) TextReason.Text = value;
      }
    }

    public string TheNotes
    {
      get
      {
        return the_notes;
      }
      set
      {
        the_notes = value;
        // Value must not be null, since the setter reads Length.
        if (the_notes.Length == 0)
        {
          PeekNotes.Visible = false;
        }
        else
        {
          PeekNotes.Visible = true;
        }
      }
    }

    public ApprovalItem TheItem
    {
      get
      {
        // Each get builds a new ApprovalItem from the current control values.
        ApprovalItem item = new ApprovalItem();

        item.DateRequested = DateRequested;
        item.DateResolved = DateResolved;
        item.IsApproved = IsApproved;
        item.Signature = Signature;
        item.Reason = Reason;
        item.Notes = TheNotes;
        item.ReviewGuid = ReviewGuid;

        return item;
      }
      set
      {
        ApprovalItem item = value;

        DateRequested = item.DateRequested;
        DateResolved = item.DateResolved;
        // IsApproved comes before Reason so that a denied item enables the box before its reason
        // is written.
        IsApproved = item.IsApproved;
        Signature = item.Signature;
        Reason = item.Reason;
        TheNotes = item.Notes;
        ReviewGuid = item.ReviewGuid;
      }
    }

    #endregion

    #region Events

    private void FormApprovalItem_Load(object sender, EventArgs e)
    {
      // Sizing is applied before the init file restores saved form data.
      TheSizer.Update(FontScale);
      TheSizer.FormSize(FontScale);

      // get form data
      Init.FileLoad(IName);
      Init.FormLoad(this);
    }

    private void FormApprovalItem_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
    {
      if (DialogResult == System.Windows.Forms.DialogResult.OK)
      {

        // The reason box is enabled only when Denied is checked. A reason of only spaces counts as
        // empty.
        if (TextReason.Enabled)
        {
          if (TextReason.Text.Trim().Length==0)
          {
            string th = TableMess.Table["ErrHeading"];
            string tm = TableMess.Table["ErrReason"];

            Library.MyMessageBox.Show(
              this,
              tm, th,
              System.Windows.Forms.MessageBoxButtons.OK,
              System.Windows.Forms.MessageBoxIcon.Asterisk,
              FontScale,
              LangDocument.Document.DocumentElement
            );

            TextReason.Focus();
            // Cancelling keeps the dialog open and also skips the save below.
            e.Cancel = true;
            return;
          }
        }
      }
      
      // Settings are saved for OK, Cancel or any other close that was not cancelled.
      if (!e.Cancel)
      {
        // save form data
        Init.FormSave(this);
        Init.FileSave(IName);
      }
    }

    private void RadioApproved_CheckedChanged(object sender, EventArgs e)
    {
      // Both radios raise CheckedChanged when the choice flips. Acting only on the newly checked
      // one avoids running ResolveReason twice.
      if (RadioApproved.Checked)
      {
        ResolveReason();
      }
    }

    private void RadioDenied_CheckedChanged(object sender, EventArgs e)
    {
      if (RadioDenied.Checked)
      {
        ResolveReason();
      }
    }

    private void PushNotes_Click(object sender, EventArgs e)
    {
      FormEditNotes frm = new Library.FormEditNotes(FontScale);
      LangManager.PullControl(LangDocument.Document.DocumentElement, frm);
      frm.Init.Parent = Init;
      frm.TheNotes = TheNotes;
      // The notes change only when the editor returns OK.
      if (frm.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
      {
        TheNotes = frm.TheNotes;
      }
    }

    private void PeekNotes_Click(object sender, EventArgs e)
    {
      PopupPeekNotes frm = new PopupPeekNotes();
      // The popup is placed at PeekNotes' screen rectangle. An OK result from it opens the full
      // editor.
      if (frm.Peek(this, LangDocument.Document.DocumentElement, FontScale, TheNotes, PeekNotes.RectangleToScreen(PeekNotes.ClientRectangle)) == System.Windows.Forms.DialogResult.OK)
      {
        PushNotes.PerformClick();
      }
    }

    #endregion

    #region Subroutines

    private void ResolveDays()
    {
      int days = 0;

      // If either date has zero ticks, Days stays blank.
      if (date_requested.Ticks > 0L && date_resolved.Ticks > 0L)
      {
        // Only calendar dates count, and a negative gap stays 0. Example: requested at 23:00 and
        // resolved at 01:00 two days later gives 2. Resolved before requested gives 0.
        if (date_resolved.Date > date_requested.Date) days = (date_resolved.Date - date_requested.Date).Days;
        TextDays.Text = Library.TextForm.SetInteger(days);
      }
      else
      {
        TextDays.Text = string.Empty;
      }
    }

    private void ResolveReason()
    {
      if (RadioApproved.Checked)
      {
        // Approving erases any typed reason. Denying re-enables the box but leaves its text as it
        // was.
        TextReason.Text = string.Empty;
        TextReason.Enabled = false;
      }
      else
      {
        TextReason.Enabled = true;
      }
    }

    #endregion
  }
}
