/*
 * Picks one notification channel, letter, phone or e-mail, with three radio buttons and exposes
 * the choice as the string TheType. Callers construct it with a font scale, set TheType, show it,
 * and read TheType after OK. Load sizes the form and restores saved window settings, and closing
 * saves them unless cancelled. The public check boxes are created disabled, and no code here reads
 * or changes them.
 */
namespace MelmeVex
{
  using System;

  public class FormNotifyType : System.Windows.Forms.Form
  {
    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.Button PushCancel;
    private System.Windows.Forms.Button PushOK;
    public System.Windows.Forms.CheckBox CheckNotifyEMail;
    public System.Windows.Forms.CheckBox CheckNotifyPhone;
    public System.Windows.Forms.CheckBox CheckNotifyLetter;
    private System.Windows.Forms.Label LabelNotifyLetter;
    private System.Windows.Forms.Label LabelNotifyPhone;
    private System.Windows.Forms.Label LabelNotifyEMail;
    private System.Windows.Forms.RadioButton RadioNotifyLetter;
    private System.Windows.Forms.RadioButton RadioNotifyPhone;
    private System.Windows.Forms.RadioButton RadioNotifyEMail;

    private string IName;
    public Library.InitFile Init;
    private Library.Sizer TheSizer;
    private float FontScale;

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
      PushCancel = new System.Windows.Forms.Button();
      PushOK = new System.Windows.Forms.Button();
      CheckNotifyEMail = new System.Windows.Forms.CheckBox();
      CheckNotifyPhone = new System.Windows.Forms.CheckBox();
      CheckNotifyLetter = new System.Windows.Forms.CheckBox();
      LabelNotifyLetter = new System.Windows.Forms.Label();
      LabelNotifyPhone = new System.Windows.Forms.Label();
      LabelNotifyEMail = new System.Windows.Forms.Label();
      RadioNotifyLetter = new System.Windows.Forms.RadioButton();
      RadioNotifyPhone = new System.Windows.Forms.RadioButton();
      RadioNotifyEMail = new System.Windows.Forms.RadioButton();
      this.SuspendLayout();
      // 
      // PushCancel
      // 
      PushCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      PushCancel.Location = new System.Drawing.Point(96, 80);
      PushCancel.Name = "PushCancel";
      PushCancel.Size = new System.Drawing.Size(73, 23);
      PushCancel.TabIndex = 11;
      PushCancel.Text = "Cancel";
      // 
      // PushOK
      // 
      PushOK.DialogResult = System.Windows.Forms.DialogResult.OK;
      PushOK.Location = new System.Drawing.Point(20, 80);
      PushOK.Name = "PushOK";
      PushOK.Size = new System.Drawing.Size(73, 23);
      PushOK.TabIndex = 10;
      PushOK.Text = "OK";
      // 
      // CheckNotifyEMail
      // 
      CheckNotifyEMail.Enabled = false;
      CheckNotifyEMail.Location = new System.Drawing.Point(44, 48);
      CheckNotifyEMail.Name = "CheckNotifyEMail";
      CheckNotifyEMail.Size = new System.Drawing.Size(16, 20);
      CheckNotifyEMail.TabIndex = 8;
      CheckNotifyEMail.UseVisualStyleBackColor = true;
      // 
      // CheckNotifyPhone
      // 
      CheckNotifyPhone.Enabled = false;
      CheckNotifyPhone.Location = new System.Drawing.Point(44, 28);
      CheckNotifyPhone.Name = "CheckNotifyPhone";
      CheckNotifyPhone.Size = new System.Drawing.Size(16, 20);
      CheckNotifyPhone.TabIndex = 6;
      CheckNotifyPhone.UseVisualStyleBackColor = true;
      // 
      // CheckNotifyLetter
      // 
      CheckNotifyLetter.Enabled = false;
      CheckNotifyLetter.Location = new System.Drawing.Point(44, 8);
      CheckNotifyLetter.Name = "CheckNotifyLetter";
      CheckNotifyLetter.Size = new System.Drawing.Size(16, 20);
      CheckNotifyLetter.TabIndex = 4;
      CheckNotifyLetter.UseVisualStyleBackColor = true;
      // 
      // LabelNotifyLetter
      // 
      LabelNotifyLetter.Location = new System.Drawing.Point(60, 12);
      LabelNotifyLetter.Name = "LabelNotifyLetter";
      LabelNotifyLetter.Size = new System.Drawing.Size(112, 16);
      LabelNotifyLetter.TabIndex = 5;
      LabelNotifyLetter.Text = "Notify via letter";
      // 
      // LabelNotifyPhone
      // 
      LabelNotifyPhone.Location = new System.Drawing.Point(60, 32);
      LabelNotifyPhone.Name = "LabelNotifyPhone";
      LabelNotifyPhone.Size = new System.Drawing.Size(112, 16);
      LabelNotifyPhone.TabIndex = 7;
      LabelNotifyPhone.Text = "Notify via phone";
      // 
      // LabelNotifyEMail
      // 
      LabelNotifyEMail.Location = new System.Drawing.Point(60, 52);
      LabelNotifyEMail.Name = "LabelNotifyEMail";
      LabelNotifyEMail.Size = new System.Drawing.Size(112, 16);
      LabelNotifyEMail.TabIndex = 9;
      LabelNotifyEMail.Text = "Notify via e-mail";
      // 
      // RadioNotifyLetter
      // 
      RadioNotifyLetter.Location = new System.Drawing.Point(12, 8);
      RadioNotifyLetter.Name = "RadioNotifyLetter";
      RadioNotifyLetter.Size = new System.Drawing.Size(20, 20);
      RadioNotifyLetter.TabIndex = 1;
      RadioNotifyLetter.TabStop = true;
      RadioNotifyLetter.Tag = "";
      RadioNotifyLetter.UseVisualStyleBackColor = true;
      // 
      // RadioNotifyPhone
      // 
      RadioNotifyPhone.Location = new System.Drawing.Point(12, 28);
      RadioNotifyPhone.Name = "RadioNotifyPhone";
      RadioNotifyPhone.Size = new System.Drawing.Size(20, 20);
      RadioNotifyPhone.TabIndex = 2;
      RadioNotifyPhone.TabStop = true;
      RadioNotifyPhone.Tag = "";
      RadioNotifyPhone.UseVisualStyleBackColor = true;
      // 
      // RadioNotifyEMail
      // 
      RadioNotifyEMail.Location = new System.Drawing.Point(12, 48);
      RadioNotifyEMail.Name = "RadioNotifyEMail";
      RadioNotifyEMail.Size = new System.Drawing.Size(20, 20);
      RadioNotifyEMail.TabIndex = 3;
      RadioNotifyEMail.TabStop = true;
      RadioNotifyEMail.Tag = "";
      RadioNotifyEMail.UseVisualStyleBackColor = true;
      // 
      // FormNotifyType
      // 
      this.AcceptButton = PushOK;
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
      this.CancelButton = PushCancel;
      this.ClientSize = new System.Drawing.Size(186, 108);
      this.ControlBox = false;
      this.Controls.Add(RadioNotifyEMail);
      this.Controls.Add(RadioNotifyPhone);
      this.Controls.Add(RadioNotifyLetter);
      this.Controls.Add(LabelNotifyEMail);
      this.Controls.Add(LabelNotifyPhone);
      this.Controls.Add(LabelNotifyLetter);
      this.Controls.Add(CheckNotifyEMail);
      this.Controls.Add(CheckNotifyPhone);
      this.Controls.Add(CheckNotifyLetter);
      this.Controls.Add(PushCancel);
      this.Controls.Add(PushOK);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "FormNotifyType";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
      this.Text = "Notification Type";
      this.Load += new System.EventHandler(this.FormNotifyType_Load);
      this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormNotifyType_FormClosing);
      this.ResumeLayout(false);

    }

    #endregion

    /// <summary>
    /// Only builds the controls and applies language text. Init and TheSizer stay unset, and Load
    /// needs them.
    /// </summary>
    public FormNotifyType(System.Xml.XmlElement e)
    {
      InitializeComponent();

      // manage language
      Library.LangManager.PushControl(e, this);
    }

    public FormNotifyType(float font_scale)
    {
      InitializeComponent();

      // file name
      IName = "FormNotifyType.Init";

      // size manager
      Init = new Library.InitFile();
      TheSizer = new Library.Sizer(this);
      FontScale = font_scale;
      // An empty type falls to the default case, so a new dialog starts with e-mail selected.
      TheType = string.Empty;
    }

    #region Subroutines

    public string TheType
    {
      get
      {
        // Returns "Letter", "Phone" or "EMail", or an empty string when no radio is checked.
        string mark = string.Empty;

        if (RadioNotifyLetter.Checked) mark = "Letter";
        if (RadioNotifyPhone.Checked) mark = "Phone";
        if (RadioNotifyEMail.Checked) mark = "EMail";

        return mark;
      }
      set
      {
        // Matching is trimmed and case-insensitive, so " letter " selects Letter. Any unknown or
        // empty text selects e-mail. A null value would throw on Trim.
        switch (value.Trim().ToUpper())
        {
          case "EMAIL":
            RadioNotifyEMail.Checked = true;
            break;

          case "LETTER":
            RadioNotifyLetter.Checked = true;
            break;

          case "PHONE":
            RadioNotifyPhone.Checked = true;
            break;

          default:
            RadioNotifyEMail.Checked = true;
            break;
        }
      }
    }

    #endregion

    #region Events

    private void FormNotifyType_Load(object sender, EventArgs e)
    {
      TheSizer.Update(FontScale);
      TheSizer.FormSize(FontScale);

      // get form data
      Init.FileLoad(IName);
      Init.FormLoad(this);
    }

    private void FormNotifyType_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
    {
      // No validation runs here. Any close that is not cancelled writes the form settings back to
      // the init file.
      if (!e.Cancel)
      {
        // save form data
        Init.FormSave(this);
        Init.FileSave(IName);
      }
    }

    #endregion
  }
}
