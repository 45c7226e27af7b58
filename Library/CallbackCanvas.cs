using System.Drawing;

namespace Library
{
	/// <summary>
	/// Raised when something is first put on page pnum of a canvas.
	/// </summary>
	public delegate void CallbackCanvasOnNewPage(Canvas canvas, int pnum);

	/// <summary>
	/// Draws on page pnum of a canvas before or after its contents, at hppi by vppi pixels per
	/// inch.
	/// </summary>
	public delegate void CallbackCanvasDraw(int pnum, Graphics g, int hppi, int vppi, Canvas canvas);

	/// <summary>
	/// Asked after each printed page; true stops the print job.
	/// </summary>
	public delegate bool CallbackCanvasCancel();
}
