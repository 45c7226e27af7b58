/*
 * Provides a percent-progress callback type plus compression and image format choices.
 */
using System.Windows.Forms;

namespace Library
{
	public delegate bool ResFileProgress (int Percent);
	public enum ResCompress { Auto = -1, None = 0, LZW = 1 };
	public enum MyImageFormat {BMP, GIF, JPEG, TIFF};
}
