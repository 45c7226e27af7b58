using System.IO;

namespace Library
{
	/// <summary>
	/// A file's bytes, read or written whole.
	/// </summary>
	public class RawFile
	{
		public static byte[] Read(string file)
		{
			return File.ReadAllBytes(file);
		}

		public static void Write(string file, byte[] data)
		{
			File.WriteAllBytes(file, data);
		}
	}
}
