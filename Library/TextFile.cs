using System.IO;

namespace Library
{
	/// <summary>
	/// A text file read whole: UTF-8 unless a byte order mark names another encoding.
	/// </summary>
	public class TextFile
	{
		public static string Read(string file)
		{
			return File.ReadAllText(file);
		}
	}
}
