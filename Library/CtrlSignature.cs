using System;
using System.Drawing;
using System.Windows.Forms;

namespace Library
{
	/// <summary>
	/// Asks for a signature to put on a signature box; gives the signature's picture, or null
	/// when none was given.
	/// </summary>
	public delegate Bitmap EventSignatureOn(object sender);

	/// <summary>
	/// Asks whether the signature of a signature box may be taken off.
	/// </summary>
	public delegate bool EventSignatureOff(object sender);

	/// <summary>
	/// A signature box: a line to sign on with the box's text under it, or the signature once
	/// given. A click on an empty box raises SignatureOn to get a signature; a click on a signed
	/// box raises SignatureOff and takes the signature off when it answers true. A certifying
	/// signature, once given, stays.
	/// </summary>
	public class CtrlSignature : UserControl
	{
		private Bitmap signature;
		private bool signed;
		private float base_line;
		private float line;
		private bool certify;

		public event EventSignatureOn SignatureOn;
		public event EventSignatureOff SignatureOff;

		public CtrlSignature()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
			BackColor = SystemColors.Window;
			Cursor = Cursors.Hand;
			base_line = 0.65F;
			line = 0.9F;
		}

		/// <summary>
		/// The signature's picture, null when there is none; giving one signs the box.
		/// </summary>
		public Bitmap Signature
		{
			get { return signature; }
			set
			{
				signature = value;
				signed = value != null;
				Invalidate();
			}
		}

		public bool Signed
		{
			get { return signed; }
			set
			{
				signed = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Where the line to sign on lies, as a part of the height from the top (0.65: 65% down).
		/// </summary>
		public float Base
		{
			get { return base_line; }
			set
			{
				base_line = value;
				Invalidate();
			}
		}

		/// <summary>
		/// The length of the line to sign on, as a part of the width, centred (0.9: 90%).
		/// </summary>
		public float Line
		{
			get { return line; }
			set
			{
				line = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Width to height of the box: the shape a signature for it is taken in.
		/// </summary>
		public float Ratio
		{
			get { return ClientSize.Height > 0 ? (float)ClientSize.Width / ClientSize.Height : 1F; }
		}

		public BorderStyle Border
		{
			get { return BorderStyle; }
			set { BorderStyle = value; }
		}

		/// <summary>
		/// Whether the signature certifies: a certifying signature cannot be taken off the box.
		/// </summary>
		public bool Certify
		{
			get { return certify; }
			set { certify = value; }
		}

		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);
			Invalidate();
		}

		protected override void OnClick(EventArgs e)
		{
			base.OnClick(e);
			if (!signed)
			{
				if (SignatureOn != null)
				{
					Bitmap b = SignatureOn(this);
					if (b != null) Signature = b;
				}
			}
			else if (!certify && SignatureOff != null && SignatureOff(this))
			{
				Signature = null;
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Rectangle r = ClientRectangle;
			int y = r.Top + (int)(r.Height * base_line);
			int x = r.Left + (int)(r.Width * (1F - line) / 2F);
			using (Pen p = new Pen(SystemColors.GrayText))
			{
				e.Graphics.DrawLine(p, x, y, r.Right - x, y);
			}
			Rectangle under = new Rectangle(r.Left, y + 2, r.Width, r.Bottom - y - 2);
			TextRenderer.DrawText(e.Graphics, Text, Font, under, SystemColors.GrayText, TextFormatFlags.HorizontalCenter | TextFormatFlags.Top | TextFormatFlags.EndEllipsis);
			if (signed && signature != null)
			{
				e.Graphics.DrawImage(signature, r);
			}
		}
	}
}
