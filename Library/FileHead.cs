using System;
using System.IO;
using System.Text;

namespace Library
{
	/// <summary>
	/// The head of a file in one of the product's own formats: the format's name in ASCII, then
	/// its major and minor version as one byte each.
	/// </summary>
	public class FileHead
	{
		private string name;
		private int major;
		private int minor;

		public FileHead(string name, int major, int minor)
		{
			this.name = name;
			this.major = major;
			this.minor = minor;
		}

		/// <summary>
		/// A copy of a head: made from the head expected, it reads a head of the same length.
		/// </summary>
		public FileHead(FileHead head) : this(head.name, head.major, head.minor)
		{
		}

		public int VerMajor
		{
			get { return major; }
		}

		public int VerMinor
		{
			get { return minor; }
		}

		public void Write(FileStream f)
		{
			byte[] b = Encoding.ASCII.GetBytes(name);
			f.Write(b, 0, b.Length);
			f.WriteByte((byte)major);
			f.WriteByte((byte)minor);
		}

		public void Read(FileStream f)
		{
			byte[] b = new byte[name.Length + 2];
			if (f.Read(b, 0, b.Length) < b.Length) throw new Exception("Library.FileHead - File \"" + f.Name + "\" too short");
			name = Encoding.ASCII.GetString(b, 0, name.Length);
			major = b[name.Length];
			minor = b[name.Length + 1];
		}

		/// <summary>
		/// Throws unless a head read from a file is of this format, with the same major version
		/// and a minor version no newer than this one.
		/// </summary>
		public void Test(FileHead read)
		{
			if (read.name != name || read.major != major || read.minor > minor)
			{
				throw new Exception("Library.FileHead - Not a \"" + name + "\" file of version " + major + "." + minor + " or older");
			}
		}
	}
}
