/*
 * Shows a confirmation dialog that lists each statement item with its type, name, opening date and
 * values taken at today's date, plus a total, above a Yes/No question. The constructor fixes the
 * date index once, and every value the grid shows is read at that index. On load the form is
 * scaled, its init state is read from the file named by IName, and ShowList fills the grid.
 * ShowList writes two heading rows, then calls ShowItem for each item and adds up what it returns,
 * then writes the total row. On close the init state is saved back unless the close was cancelled.
 */
using System;
using System.Windows.Forms;
using System.Data;
using System.Globalization;
using System.Xml;
using Library;
using DataNetCommon;
using DataNetModule;
namespace MelmeVex {
  public class FormAdminSurrender : Form {
    /// <summary>
    /// The Yes and No buttons carry DialogResult values, so pressing either closes the form with
    /// that result when it is shown modally.
    /// </summary>
    private System.ComponentModel.IContainer components = null; private Label LabelAsk; private Panel PanelPush; private Button PushNo; private Button PushYes; private CtrlLedger GridList; private CtrlStringTable TableMess; protected override void Dispose (bool disposing) {
    if (disposing && (this.components != null)) { this.components.Dispose (); } base.Dispose (disposing); }
    /// <summary>
    /// TableMess stays hidden and only supplies the grid's heading and type text through keyed
    /// lookups. Its contents come from the form's resources.
    /// </summary>
    private void InitializeComponent() { System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager (typeof (FormAdminSurrender)); this.LabelAsk = new System.Windows.Forms.Label (); this.PanelPush = new System.Windows.Forms.Panel (); this.PushNo = new System.Windows.Forms.Button (); this.PushYes = new System.Windows.Forms.Button (); this.GridList = new Library.CtrlLedger (); this.TableMess = new Library.CtrlStringTable (); this.PanelPush.SuspendLayout (); this.SuspendLayout (); this.LabelAsk.Anchor = (System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right); this.LabelAsk.Font = new System.Drawing.Font ("Microsoft Sans Serif", 14.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0))); this.LabelAsk.Location = new System.Drawing.Point (4, 164); this.LabelAsk.Name = "LabelAsk"; this.LabelAsk.Size = new System.Drawing.Size (516, 24); this.LabelAsk.TabIndex = 5; this.LabelAsk.Text = "Continue?"; this.LabelAsk.TextAlign = System.Drawing.ContentAlignment.MiddleCenter; this.PanelPush.Anchor = System.Windows.Forms.AnchorStyles.Bottom; this.PanelPush.Controls.Add (this.PushNo); this.PanelPush.Controls.Add (this.PushYes); this.PanelPush.Location = new System.Drawing.Point (186, 192); this.PanelPush.Name = "PanelPush"; this.PanelPush.Size = new System.Drawing.Size (158, 24); this.PanelPush.TabIndex = 6; this.PushNo.DialogResult = System.Windows.Forms.DialogResult.No; this.PushNo.Location = new System.Drawing.Point (80, 0); this.PushNo.Name = "PushNo"; this.PushNo.Size = new System.Drawing.Size (75, 23); this.PushNo.TabIndex = 1; this.PushNo.Text = "No"; this.PushNo.UseVisualStyleBackColor = true; this.PushYes.DialogResult = System.Windows.Forms.DialogResult.Yes; this.PushYes.Location = new System.Drawing.Point (0, 0); this.PushYes.Name = "PushYes"; this.PushYes.Size = new System.Drawing.Size (75, 23); this.PushYes.TabIndex = 0; this.PushYes.Text = "Yes"; this.PushYes.UseVisualStyleBackColor = true; this.GridList.Anchor = (System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right); this.GridList.AutoSelect = Library.LedgerAutoSelect.None; this.GridList.CanScrollH = true; this.GridList.CanScrollV = true; this.GridList.CellAlignX = Library.LedgerAlignX.Left; this.GridList.CellAlignY = Library.LedgerAlignY.Center; this.GridList.Effects = false; this.GridList.Font = new System.Drawing.Font ("Microsoft Sans Serif", 12f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0))); this.GridList.FootnoteSize = 0; this.GridList.GridLines = Library.LedgerGridLines.None; this.GridList.HeadingSize = 0; this.GridList.HotTracking = false; this.GridList.Location = new System.Drawing.Point (4, 4); this.GridList.Name = "GridList"; this.GridList.SelectedX = -1; this.GridList.SelectedY = -1; this.GridList.Size = new System.Drawing.Size (516, 156); this.GridList.TabIndex = 4; this.GridList.TabStop = false; this.GridList.TipActive = false; this.GridList.UseVisualStyleBackColor = false; this.TableMess.Anchor = (System.Windows.Forms.AnchorStyles) (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left); this.TableMess.Location = new System.Drawing.Point (4, 200); this.TableMess.Name = "TableMess"; this.TableMess.Size = new System.Drawing.Size (52, 16); this.TableMess.Table = new Library.StringTable (resources.GetString ("TableMess.Table")); this.TableMess.TabIndex = 7; this.TableMess.TabStop = false; this.TableMess.Visible = false; this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None; this.ClientSize = new System.Drawing.Size (524, 221); this.ControlBox = false; this.Controls.Add (this.LabelAsk); this.Controls.Add (this.PanelPush); this.Controls.Add (this.GridList); this.Controls.Add (this.TableMess); this.MaximizeBox = false; this.MinimizeBox = false; this.MinimumSize = new System.Drawing.Size (540, 220); this.Name = "FormAdminSurrender"; this.ShowIcon = false; this.ShowInTaskbar = false; this.StartPosition=System.Windows.Forms.FormStartPosition.Manual; this.Text = "Surrender the Contract"; this.Load += new System.EventHandler (this.FormAdminSurrender_Load); this.FormClosing += new System.Windows.Forms.FormClosingEventHandler (this.FormAdminSurrender_FormClosing); this.PanelPush.ResumeLayout (false); this.ResumeLayout (false); }
    /// <summary>
    /// Builds the controls and passes the element and the form to LangManager.PushControl. It does
    /// not fill the fields that the other constructor sets.
    /// </summary>
    public FormAdminSurrender (XmlElement e): base() { InitializeComponent (); LangManager.PushControl (e,this); }
    /// <summary>
    /// IName is the init file name used by both load and save. TheIndex is the position in TheList
    /// for TheDate, and every GetDecimal call in ShowItem reads at it.
    /// </summary>
    private string IName; public InitFile Init; private Sizer TheSizer; private float FontScale; private NumberFormatInfo FormInfo; private StatementList TheList; private System.DateTime TheDate; private int TheIndex; public FormAdminSurrender (float font_scale,NumberFormatInfo form_info,StatementList the_list): base () {
    InitializeComponent (); this.IName="FormAdminSurrender.Init"; Init=new InitFile (); TheSizer=new Sizer (this); FontScale=font_scale; FormInfo=form_info; TheList=the_list;
    // The date and index are taken once here, so the grid reflects the day the dialog was built
    // even if it stays open past midnight.
    TheDate=System.DateTime.Today; TheIndex=TheList.GetIndex (TheDate); }
    /// <summary>
    /// Scaling runs first, then the init file is read and applied to the form, and the grid is
    /// filled last.
    /// </summary>
    private void FormAdminSurrender_Load (object sender,System.EventArgs e) { TheSizer.Update (FontScale); TheSizer.FormMin (FontScale); Init.FileLoad (this.IName); Init.FormLoad (this); ShowList (); }
    /// <summary>
    /// Saves only when no earlier handler has cancelled the close.
    /// </summary>
    private void FormAdminSurrender_FormClosing (object sender,FormClosingEventArgs e) { if (!e.Cancel) { Init.FormSave (this); Init.FileSave (this.IName); } }
    /// <summary>
    /// Writes item k into its grid row and returns its effect on the total: GSV_ for Universal,
    /// SSV_ for Saving, minus a positive LAV_ for Loan, and 0 for any other type.
    /// </summary>
    private decimal ShowItem (int k) {
    decimal list_value=0M;
    StatementItem TheItem=TheList[k];
    // Item rows start after the heading rows. ShowList sets HeadingSize to 2 before calling here,
    // so k=0 lands in row 3.
    int i=k+(GridList.HeadingSize+1);
    GridList.CellAlignX=LedgerAlignX.Left;
    switch (TheItem.type) {
    case AccountType.Term:
    case AccountType.Universal:
    case AccountType.Saving:
    case AccountType.Loan:
    // Only these four types have a "Type" string key; any other type leaves column 1 blank.
    GridList[1,i]=TableMess.Table["Type"+TheItem.type.ToString ()];
    break;
    default:
    GridList[1,i]=string.Empty;
    break; }
    GridList[2,i]=TheItem.name;
    GridList.CellAlignX=LedgerAlignX.Center;
    // A DateTime with zero ticks is the default value, so an unset opening date leaves column 3
    // empty.
    if (TheItem.d_open.Ticks>0) {
    GridList[3,i]=TheItem.d_open.ToString ("d"); }
    GridList.CellAlignX=LedgerAlignX.Right;
    string svalue=string.Empty;
    string soutstand=string.Empty;
    string sreserve=string.Empty;
    switch (TheItem.type) {
    case AccountType.Universal:
    decimal gav=TheItem.GetDecimal (TheIndex,"GAV_");
    decimal gsv=TheItem.GetDecimal (TheIndex,"GSV_");
    decimal reserve=TheItem.GetDecimal (TheIndex,"Reserve");
    // Column 4 shows GAV_ and column 5 shows GSV_, and only GSV_ counts toward the total. Reserve
    // is shown only when it is above zero.
    list_value+=gsv; svalue=TextForm.SetDollar (gav,2,FormInfo); soutstand=TextForm.SetDollar (gsv,2,FormInfo); if (reserve>0M) { sreserve=TextForm.SetDollar (reserve,2,FormInfo); }
    break;
    case AccountType.Saving:
    decimal sav=TheItem.GetDecimal (TheIndex,"SAV_");
    decimal ssv=TheItem.GetDecimal (TheIndex,"SSV_");
    decimal saving_reserve=TheItem.GetDecimal (TheIndex,"Reserve");
    list_value+=ssv; svalue=TextForm.SetDollar (sav,2,FormInfo); soutstand=TextForm.SetDollar (ssv,2,FormInfo); if (saving_reserve>0M) { sreserve=TextForm.SetDollar (saving_reserve,2,FormInfo); }
    break;
    case AccountType.Loan:
    decimal lav=TheItem.GetDecimal (TheIndex,"LAV_");
    decimal loan_reserve=TheItem.GetDecimal (TheIndex,"Reserve");
    // A loan lowers the total only when its balance is positive. It is shown negated in column 5,
    // so a 1500 balance displays as -1500.
    if (lav>0M) { list_value-=lav; }
    svalue=TextForm.SetDollar (lav,2,FormInfo); if (lav>0M) { soutstand=TextForm.SetDollar (-lav,2,FormInfo); } if (loan_reserve>0M) { sreserve=TextForm.SetDollar (loan_reserve,2,FormInfo); }
    break; }
    // The text colour is switched to orange just for column 6 and then reset to ForeColor, so
    // later cells draw in the normal colour.
    GridList[4,i]=svalue; GridList[5,i]=soutstand; GridList.ColorOfText=System.Drawing.Color.FromArgb (255,160,32); GridList[6,i]=sreserve; GridList.ColorOfText=GridList.ForeColor;
    // Fits the row height to its contents after all cells are written.
    GridList.YSize (i,GridList.YAuto (i)); return (list_value); }
    /// <summary>
    /// Clears the grid and rebuilds headings, item rows, the total row and column widths between
    /// Suspend and Resume.
    /// </summary>
    private void ShowList () {
    GridList.Suspend ();
    GridList.Reset ();
    GridList.CanScrollV=true;
    GridList.CanScrollH=true;
    GridList.HotTracking=false;
    GridList.TipActive=false;
    GridList.Effects=false;
    // Heading text is bold at the control's own font size: a 12f font gives FontSize 12.
    GridList.FontName=GridList.Font.Name;
    GridList.FontSize=(int) (GridList.Font.Size*1f);
    GridList.FontBold=true;
    GridList.FontItalic=false;
    GridList.FontUnder=false;
    GridList.CellAlignX=LedgerAlignX.Left;
    GridList[1,2]=TableMess.Table["GridType"];
    GridList[2,2]=TableMess.Table["GridName"];
    GridList.CellAlignX=LedgerAlignX.Center;
    GridList[3,2]=TableMess.Table["GridOpened"];
    GridList[4,2]=TableMess.Table["GridBalance"];
    // Columns 5 and 6 use two-line headings, with rows 1 and 2 stacked.
    GridList[5,1]=TableMess.Table["GridSurrender"];
    GridList[5,2]=TableMess.Table["GridValue"];
    GridList[6,1]=TableMess.Table["GridOutstanding"];
    GridList[6,2]=TableMess.Table["GridChecks"];
    GridList.YSize (1,GridList.YAuto (1));
    GridList.YSize (2,GridList.YAuto (2));
    // Set only after both heading rows are written. ShowItem and total_row depend on it being 2.
    GridList.HeadingSize=2;
    decimal c=0M;
    // Item rows use the same size as the headings but are not bold.
    GridList.FontName=GridList.Font.Name; GridList.FontSize=(int) (GridList.Font.Size*1f); GridList.FontBold=false; GridList.FontItalic=false; GridList.FontUnder=false;
    int i;
    int n=TheList.Count;
    if (n>0) {
    for (i=0;i<n;i++) {
    c+=ShowItem (i); } }
    GridList.FontName=GridList.Font.Name; GridList.FontSize=(int) (GridList.Font.Size*1f); GridList.FontBold=true; GridList.FontItalic=false; GridList.FontUnder=false;
    // With n items in rows 3 to n+2, the total goes in row n+3. An empty list puts it in row 3.
    int total_row=n+(GridList.HeadingSize+1);
    GridList.CellAlignX=LedgerAlignX.Left;
    GridList[1,total_row]=TableMess.Table["GridTotal"];
    GridList.CellAlignX=LedgerAlignX.Right;
    // A negative sum shows as zero. For example, GSV_ 1000 with a loan of 1500 gives c = -500, and
    // the grid displays 0.
    GridList[5,total_row]=TextForm.SetDollar (Math.Max (0M,c),2,FormInfo);
    GridList.YSize (total_row,GridList.YAuto (total_row));
    // One footnote row, matching the single total row written just above.
    GridList.FootnoteSize=1;
    int dsize=(int) GridList.Font.Size;
    // Each column gets its auto width plus the font size as padding; a 12-point font adds 12.
    GridList.XSize (1,GridList.XAuto (1)+dsize);
    GridList.XSize (2,GridList.XAuto (2)+dsize);
    GridList.XSize (3,GridList.XAuto (3)+dsize);
    GridList.XSize (4,GridList.XAuto (4)+dsize);
    GridList.XSize (5,GridList.XAuto (5)+dsize);
    GridList.XSize (6,GridList.XAuto (6)+dsize);
    // Ends the Suspend begun at the top so the rebuilt grid is shown.
    GridList.Resume (); }
  }
}
