using System;
using System.Drawing;

namespace Library
{
	/// <summary>
	/// What a signature area of a Canvas holds: whether it is signed, and the signature's
	/// picture.
	/// </summary>
	public class CanvasSigCap
	{
		public bool signed;
		public Bitmap bitmap;
	}

	/// <summary>
	/// Where a signature area of a Canvas lies (page, and position and size in 1/1440 inch), its
	/// name, its ink colour, and whether the system signs it and whether the signature certifies.
	/// </summary>
	public class CanvasSigTag
	{
		public int page;
		public Point pos;
		public Size size;
		public string name;
		public bool system;
		public bool certify;
		public Color color;
	}

	/// <summary>
	/// A date field of a Canvas that shows, in its format, when the signature area named by its
	/// link was signed.
	/// </summary>
	public class CanvasSigDate
	{
		public int page;
		public Point pos;
		public Size size;
		public string link;
		public string name;
		public string format;
		public DateTime date;
	}
}
