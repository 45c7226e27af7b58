using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Xml;

namespace Library
{
	/// <summary>
	/// The dialog where a signature is drawn with the mouse on a pad of the signature box's
	/// shape (Ratio), over a line at the box's Base. OK is offered once something is drawn;
	/// Signature is then the drawing, on a clear ground, in the pad's shape.
	/// </summary>
	public class FormSignature : Form
	{
		private PictureBox PadSign;
		private Label LabelSign;
		private Button PushClear;
		private Button PushOK;
		private Button PushCancel;

		private string IName;
		public InitFile Init;

		private float ratio;
		private float base_line;
		// Each stroke is a list of points, as parts of the pad's width and height.
		private List<List<PointF>> strokes;
		private List<PointF> stroke;

		/// <summary>
		/// Language Constructor
		/// </summary>
		public FormSignature(XmlElement e)
			: this()
		{
			LangManager.PushControl(e, this);
		}

		public FormSignature()
		{
			InitializeComponent();
			IName = "FormSignature.Init";
			Init = new InitFile();
			ratio = 2.5F;
			base_line = 0.65F;
			strokes = new List<List<PointF>>();
			stroke = null;
			ResolvePush();
		}

		private void InitializeComponent()
		{
			LabelSign = new Label();
			PadSign = new PictureBox();
			PushClear = new Button();
			PushOK = new Button();
			PushCancel = new Button();
			LabelSign.Name = "LabelSign";
			LabelSign.Text = "Sign on the line with the mouse";
			LabelSign.SetBounds(8, 8, 480, 16);
			PadSign.Name = "PadSign";
			PadSign.BackColor = Color.White;
			PadSign.BorderStyle = BorderStyle.FixedSingle;
			PadSign.Cursor = Cursors.Cross;
			PadSign.Paint += new PaintEventHandler(PadSign_Paint);
			PadSign.MouseDown += new MouseEventHandler(PadSign_MouseDown);
			PadSign.MouseMove += new MouseEventHandler(PadSign_MouseMove);
			PadSign.MouseUp += new MouseEventHandler(PadSign_MouseUp);
			PushClear.Name = "PushClear";
			PushClear.Text = "Clear";
			PushClear.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			PushClear.Click += new EventHandler(PushClear_Click);
			PushOK.Name = "PushOK";
			PushOK.Text = "OK";
			PushOK.DialogResult = DialogResult.OK;
			PushOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			PushCancel.Name = "PushCancel";
			PushCancel.Text = "Cancel";
			PushCancel.DialogResult = DialogResult.Cancel;
			PushCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			AcceptButton = PushOK;
			CancelButton = PushCancel;
			AutoScaleMode = AutoScaleMode.None;
			ClientSize = new Size(496, 256);
			Controls.AddRange(new Control[] { LabelSign, PadSign, PushClear, PushOK, PushCancel });
			ControlBox = false;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "FormSignature";
			ShowIcon = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.Manual;
			Text = "Signature";
			Load += new EventHandler(FormSignature_Load);
			FormClosing += new FormClosingEventHandler(FormSignature_FormClosing);
			Layout += new LayoutEventHandler(FormSignature_Layout);
		}

		/// <summary>
		/// Width to height of the pad, as of the signature box it signs.
		/// </summary>
		public float Ratio
		{
			get { return ratio; }
			set
			{
				ratio = value;
				PerformLayout();
			}
		}

		/// <summary>
		/// Where the line to sign on lies, as a part of the pad's height from the top.
		/// </summary>
		public float Base
		{
			get { return base_line; }
			set
			{
				base_line = value;
				PadSign.Invalidate();
			}
		}

		/// <summary>
		/// Sizes the dialog to a pad of the signature's shape that fits the screen of owner, and
		/// places it over owner. False when the shape is no shape, or when a pad big enough to
		/// sign on (200 by 40) does not fit the screen.
		/// </summary>
		public bool CanOpen(Form owner)
		{
			if (!(ratio > 0F)) return false;
			Rectangle work = Screen.FromControl(owner).WorkingArea;
			float w = work.Width * 0.6F;
			float h = w / ratio;
			if (h > work.Height * 0.5F)
			{
				h = work.Height * 0.5F;
				w = h * ratio;
			}
			if (w < 200F || h < 40F) return false;
			ClientSize = new Size((int)w + 16, (int)h + 72);
			Rectangle over = owner.Bounds;
			int x = Math.Max(work.Left, Math.Min(work.Right - Width, over.Left + (over.Width - Width) / 2));
			int y = Math.Max(work.Top, Math.Min(work.Bottom - Height, over.Top + (over.Height - Height) / 2));
			Location = new Point(x, y);
			return true;
		}

		/// <summary>
		/// The drawn signature in the pad's shape and size, ink on a clear ground; null when
		/// nothing is drawn.
		/// </summary>
		public Bitmap Signature
		{
			get
			{
				if (strokes.Count == 0) return null;
				int w = Math.Max(1, PadSign.ClientSize.Width);
				int h = Math.Max(1, (int)(w / ratio));
				Bitmap b = new Bitmap(w, h);
				using (Graphics g = Graphics.FromImage(b))
				{
					g.Clear(Color.Transparent);
					DrawStrokes(g, w, h);
				}
				return b;
			}
		}

		private void FormSignature_Load(object sender, EventArgs e)
		{
			Init.FileLoad(IName);
			Init.FormLoad(this);
		}

		private void FormSignature_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (!e.Cancel)
			{
				Init.FormSave(this);
				Init.FileSave(IName);
			}
		}

		/// <summary>
		/// The pad takes the largest place of its shape above the buttons.
		/// </summary>
		private void FormSignature_Layout(object sender, LayoutEventArgs e)
		{
			Size c = ClientSize;
			int aw = Math.Max(1, c.Width - 16);
			int ah = Math.Max(1, c.Height - 72);
			int w = aw;
			int h = (int)(aw / ratio);
			if (h > ah)
			{
				h = ah;
				w = (int)(ah * ratio);
			}
			PadSign.SetBounds(8 + (aw - w) / 2, 32 + (ah - h) / 2, w, h);
			int y = c.Height - 32;
			PushClear.SetBounds(8, y, 75, 23);
			PushCancel.SetBounds(c.Width - 83, y, 75, 23);
			PushOK.SetBounds(c.Width - 162, y, 75, 23);
		}

		private void PadSign_Paint(object sender, PaintEventArgs e)
		{
			int w = PadSign.ClientSize.Width;
			int h = PadSign.ClientSize.Height;
			int y = (int)(h * base_line);
			using (Pen p = new Pen(Color.Gray))
			{
				e.Graphics.DrawLine(p, w / 20, y, w - w / 20, y);
				int x = Math.Max(4, h / 12);
				e.Graphics.DrawLine(p, w / 20, y - 2 * x, w / 20 + x, y - x);
				e.Graphics.DrawLine(p, w / 20 + x, y - 2 * x, w / 20, y - x);
			}
			DrawStrokes(e.Graphics, w, h);
		}

		private void DrawStrokes(Graphics g, int w, int h)
		{
			g.SmoothingMode = SmoothingMode.AntiAlias;
			float wide = Math.Max(2F, h / 40F);
			using (Pen p = new Pen(Color.Black, wide))
			using (Brush b = new SolidBrush(Color.Black))
			{
				p.StartCap = LineCap.Round;
				p.EndCap = LineCap.Round;
				p.LineJoin = LineJoin.Round;
				foreach (List<PointF> s in strokes)
				{
					PointF[] a = new PointF[s.Count];
					for (int i = 0; i < a.Length; i++)
					{
						a[i] = new PointF(s[i].X * w, s[i].Y * h);
					}
					// A click without a move leaves a dot.
					if (a.Length == 1)
						g.FillEllipse(b, a[0].X - wide / 2F, a[0].Y - wide / 2F, wide, wide);
					else
						g.DrawLines(p, a);
				}
			}
		}

		private PointF PadPoint(MouseEventArgs e)
		{
			Size s = PadSign.ClientSize;
			return new PointF((float)e.X / Math.Max(1, s.Width), (float)e.Y / Math.Max(1, s.Height));
		}

		private void PadSign_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Left) return;
			stroke = new List<PointF>();
			stroke.Add(PadPoint(e));
			strokes.Add(stroke);
			ResolvePush();
			PadSign.Invalidate();
		}

		private void PadSign_MouseMove(object sender, MouseEventArgs e)
		{
			if (stroke == null) return;
			stroke.Add(PadPoint(e));
			PadSign.Invalidate();
		}

		private void PadSign_MouseUp(object sender, MouseEventArgs e)
		{
			stroke = null;
		}

		private void PushClear_Click(object sender, EventArgs e)
		{
			strokes.Clear();
			stroke = null;
			ResolvePush();
			PadSign.Invalidate();
		}

		private void ResolvePush()
		{
			PushOK.Enabled = strokes.Count > 0;
			PushClear.Enabled = strokes.Count > 0;
		}
	}
}
