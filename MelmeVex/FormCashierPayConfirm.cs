/*
 * Shows a confirmation dialog that lists payment items with type, name, opening date and amount,
 * plus a row with their summed amount, above a Yes/No question. The constructor keeps the caller's
 * list, and the Load handler scales the form, applies the init file named by IName and calls
 * ShowList. ShowList writes one heading row and then calls ShowItem for each entry, adding up the
 * amounts itself. Enter and Esc map to Yes and No. On close the init state is saved unless the
 * close was cancelled.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Data;
using System.Globalization;
using System.Xml;
using Library;
using DataNetCommon;
using DataNetModule;
namespace MelmeVex {
  public class FormCashierPayConfirm : Form {
    private System.ComponentModel.IContainer components = null;
    private CtrlLedger GridList;
    private CtrlStringTable TableMess;
    private Panel PanelPush;
    private Button PushNo;
    private Button PushYes;
    private Label LabelAsk;
    protected override void Dispose (bool disposing) {
    if (disposing && (this.components != null)) {
    this.components.Dispose ();
    } base.Dispose (disposing); }
    /// <summary>
    /// TableMess stays hidden and supplies the grid's heading and type text by key.
    /// </summary>
    private void InitializeComponent () {
    System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager (typeof (FormCashierPayConfirm));
    this.GridList = new CtrlLedger ();
    this.TableMess = new CtrlStringTable ();
    this.PanelPush = new Panel ();
    this.PushNo = new Button ();
    this.PushYes = new Button ();
    this.LabelAsk = new Label ();
    this.PanelPush.SuspendLayout ();
    this.SuspendLayout ();
    this.GridList.Anchor = (System.Windows.Forms.AnchorStyles) ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
    this.GridList.AutoSelect = Library.LedgerAutoSelect.None;
    this.GridList.CanScrollH = true;
    this.GridList.CanScrollV = true;
    this.GridList.CellAlignX = Library.LedgerAlignX.Left;
    this.GridList.CellAlignY = Library.LedgerAlignY.Center;
    this.GridList.Effects = false;
    this.GridList.Font = new System.Drawing.Font ("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
    this.GridList.FootnoteSize = 0;
    this.GridList.GridLines = Library.LedgerGridLines.None;
    this.GridList.HeadingSize = 0;
    this.GridList.HotTracking = false;
    this.GridList.Location = new System.Drawing.Point (4, 4);
    this.GridList.Name = "GridList";
    this.GridList.SelectedX = -1;
    this.GridList.SelectedY = -1;
    this.GridList.Size = new System.Drawing.Size (376, 124);
    this.GridList.TabIndex = 0;
    this.GridList.TabStop = false;
    this.GridList.TipActive = false;
    this.GridList.UseVisualStyleBackColor = false;
    this.TableMess.Anchor = (System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
    this.TableMess.Location = new System.Drawing.Point (4, 164);
    this.TableMess.Name = "TableMess";
    this.TableMess.Size = new System.Drawing.Size (52, 16);
    this.TableMess.Table = new Library.StringTable (resources.GetString ("TableMess.Table"));
    this.TableMess.TabIndex = 3;
    this.TableMess.TabStop = false;
    this.TableMess.Visible = false;
    this.PanelPush.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
    this.PanelPush.Controls.Add (this.PushNo);
    this.PanelPush.Controls.Add (this.PushYes);
    this.PanelPush.Location = new System.Drawing.Point (114, 160);
    this.PanelPush.Name = "PanelPush";
    this.PanelPush.Size = new System.Drawing.Size (158, 24);
    this.PanelPush.TabIndex = 2;
    this.PushNo.DialogResult = System.Windows.Forms.DialogResult.No;
    this.PushNo.Location = new System.Drawing.Point (80, 0);
    this.PushNo.Name = "PushNo";
    this.PushNo.Size = new System.Drawing.Size (75, 23);
    this.PushNo.TabIndex = 1;
    this.PushNo.Text = "No";
    this.PushNo.UseVisualStyleBackColor = true;
    this.PushYes.DialogResult = System.Windows.Forms.DialogResult.Yes;
    this.PushYes.Location = new System.Drawing.Point (0, 0);
    this.PushYes.Name = "PushYes";
    this.PushYes.Size = new System.Drawing.Size (75, 23);
    this.PushYes.TabIndex = 0;
    this.PushYes.Text = "Yes";
    this.PushYes.UseVisualStyleBackColor = true;
    this.LabelAsk.Anchor = (((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left))) | System.Windows.Forms.AnchorStyles.Right);
    this.LabelAsk.Font = new System.Drawing.Font ("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
    this.LabelAsk.Location = new System.Drawing.Point (4, 132);
    this.LabelAsk.Name = "LabelAsk";
    this.LabelAsk.Size = new System.Drawing.Size (376, 24);
    this.LabelAsk.TabIndex = 1;
    this.LabelAsk.Text = "Continue?";
    this.LabelAsk.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;

    // FormCashierPayConfirm
    this.AcceptButton = this.PushYes;
    this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
    this.CancelButton = this.PushNo;
    this.ClientSize = new System.Drawing.Size (384, 186);
    this.ControlBox = false;
    this.Controls.Add (this.LabelAsk);
    this.Controls.Add (this.PanelPush);
    this.Controls.Add (this.GridList);
    this.Controls.Add (this.TableMess);
    this.MaximizeBox = false;
    this.MinimizeBox = false;
    this.MinimumSize = new System.Drawing.Size (400, 184);
    this.Name = "FormCashierPayConfirm";
    this.ShowIcon = false;
    this.ShowInTaskbar = false;
    this.StartPosition=System.Windows.Forms.FormStartPosition.Manual;
    this.Text = "Confirm";
    this.Load += new System.EventHandler (this.FormCashierPayConfirm_Load);
    this.FormClosing += new System.Windows.Forms.FormClosingEventHandler (this.FormCashierPayConfirm_FormClosing);
    this.PanelPush.ResumeLayout (false);
    this.ResumeLayout (false); }
    /// <summary>
    /// Builds the controls and passes the element and the form to LangManager.PushControl. It does
    /// not set the fields that the other constructor fills.
    /// </summary>
    public FormCashierPayConfirm (XmlElement e): base () {
    InitializeComponent ();
    LangManager.PushControl (e,this); }
    /// <summary>
    /// TheList holds the rows to confirm, and each element is cast to PayConfirmItem in ShowList.
    /// </summary>
    private string IName; public InitFile Init; private Sizer TheSizer; private float FontScale; private NumberFormatInfo FormInfo; private ArrayList TheList; public FormCashierPayConfirm (float font_scale,NumberFormatInfo form_info,ArrayList the_list): base () {
    InitializeComponent (); this.IName="FormCashierPayConfirm.Init"; Init=new InitFile (); TheSizer=new Sizer (this); FontScale=font_scale; FormInfo=form_info; TheList=the_list; }
    private void FormCashierPayConfirm_Load (object sender,System.EventArgs e) {
    TheSizer.Update (FontScale); TheSizer.FormMin (FontScale);
    // Scaling runs first, then the init file is read and applied, and the grid is filled last.
    Init.FileLoad (this.IName); Init.FormLoad (this); ShowList (); }
    private void FormCashierPayConfirm_FormClosing (object sender,FormClosingEventArgs e) {
    // Saves only when no earlier handler has cancelled the close.
    if (!e.Cancel) {
    Init.FormSave (this); Init.FileSave (this.IName); } }
    /// <summary>
    /// Writes one item into row i and adds nothing to the total, since ShowList sums the amounts.
    /// </summary>
    private void ShowItem (int i,PayConfirmItem TheItem) {
    GridList.CellAlignX=LedgerAlignX.Left;
    switch (TheItem.Type) {
    case AccountType.Term: case AccountType.Universal: case AccountType.Saving: case AccountType.Loan:
    // Only these four types have a "Type" string key; any other type leaves column 1 blank.
    GridList[1,i]=TableMess.Table["Type"+TheItem.Type.ToString()]; break;
    default:
    GridList[1,i]=string.Empty; break; }
    GridList[2,i]=TheItem.Name;
    GridList.CellAlignX=LedgerAlignX.Center;
    // Zero ticks is the default DateTime, so a missing opening date leaves column 3 blank.
    if (TheItem.DateOpened.Ticks>0) {
    GridList[3,i]=TheItem.DateOpened.ToString ("d"); }
    GridList.CellAlignX=LedgerAlignX.Right;
    GridList[4,i]=TextForm.SetDollar (TheItem.Amount,2,FormInfo);
    GridList.YSize (i,GridList.YAuto (i)); }
    /// <summary>
    /// Rebuilds the grid between Suspend and Resume: one heading row, one row per item, a total row
    /// and fitted column widths.
    /// </summary>
    private void ShowList () {
    GridList.Suspend ();
    GridList.Reset ();
    GridList.CanScrollV=true;
    GridList.CanScrollH=true;
    GridList.HotTracking=false;
    GridList.TipActive=false;
    GridList.Effects=false;
    // Set before any rows are written, so item rows start at row 2.
    GridList.HeadingSize=1;
    // Headings are bold at 1.25 times the control font, so a 12f font gives size 15.
    GridList.FontName=GridList.Font.Name; GridList.FontSize=(int) (GridList.Font.Size*1.25f); GridList.FontBold=true; GridList.FontItalic=false; GridList.FontUnder=false;
    GridList.CellAlignX=LedgerAlignX.Left;
    GridList[1,1]=TableMess.Table["GridType"];
    GridList[2,1]=TableMess.Table["GridName"];
    GridList.CellAlignX=LedgerAlignX.Center;
    GridList[3,1]=TableMess.Table["GridOpened"];
    GridList[4,1]=TableMess.Table["GridAmount"];
    GridList.YSize (1,GridList.YAuto (1));
    // Item rows go back to the plain, unscaled size.
    GridList.FontName=GridList.Font.Name; GridList.FontSize=(int) (GridList.Font.Size*1.00f); GridList.FontBold=false; GridList.FontItalic=false; GridList.FontUnder=false;
    decimal sum=0M;
    int i;
    int n=TheList.Count;
    for (i=0;i<n;i++) {
    // With HeadingSize 1, item 0 goes to row 2 and item 2 goes to row 4.
    int item_row=GridList.HeadingSize+1+i;
    // Each element must be a PayConfirmItem, or the cast throws InvalidCastException.
    PayConfirmItem TheItem=(PayConfirmItem) TheList[i];
    ShowItem (item_row,TheItem);
    // Every amount is added as is, negatives included, and the total is not clamped.
    sum+=TheItem.Amount; }
    GridList.FootnoteSize=1;
    // After the loop i equals n, so three items put the total in row 5. An empty list puts it in
    // row 2.
    int total_row=GridList.HeadingSize+1+i;
    GridList.CellAlignX=LedgerAlignX.Left;
    GridList[1,total_row]=TableMess.Table["GridTotal"];
    GridList.CellAlignX=LedgerAlignX.Right;
    GridList[4,total_row]=TextForm.SetDollar (sum,2,FormInfo);
    GridList.YSize (total_row,GridList.YAuto (total_row));
    // Each column gets its auto width plus the font size as padding; a 12-point font adds 12.
    int dsize=(int) GridList.Font.Size;
    GridList.XSize (1,GridList.XAuto (1)+dsize);
    GridList.XSize (2,GridList.XAuto (2)+dsize);
    GridList.XSize (3,GridList.XAuto (3)+dsize);
    GridList.XSize (4,GridList.XAuto (4)+dsize);
    // Ends the Suspend begun at the top so the rebuilt grid is shown.
    GridList.Resume (); }
  }
}
