using System.Drawing;
using System.IO;

namespace Library
{
	/// <summary>
	/// Picture files loaded into bitmaps of their own.
	/// </summary>
	public class Picture
	{
		/// <summary>
		/// Loads a picture (BMP, PNG, GIF, JPEG, TIFF) as a 32-bit bitmap that keeps no hold on
		/// the file, so the file may be changed or deleted at once.
		/// </summary>
		public static Bitmap SafeLoad(string file)
		{
			using (MemoryStream ms = new MemoryStream(File.ReadAllBytes(file)))
			using (Image image = Image.FromStream(ms))
			{
				return new Bitmap(image);
			}
		}
	}
}
