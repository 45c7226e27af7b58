using System;
using System.IO;

namespace Library
{
	/// <summary>
	/// The folders a product keeps its things in, for this user (Local) or for all (Common);
	/// each is made when it is missing.
	/// </summary>
	public class WorkPath
	{
		/// <summary>
		/// The data folder of a build of a gate, ending in a separator.
		/// </summary>
		public static string FolderBuild(WorkPathType type, string gate, string build)
		{
			string root = Environment.GetFolderPath(type == WorkPathType.Common
				? Environment.SpecialFolder.CommonApplicationData
				: Environment.SpecialFolder.LocalApplicationData);
			return Folder(Path.Combine(root, gate, build));
		}

		/// <summary>
		/// The desktop folder, ending in a separator. Where the system names no desktop for all
		/// users, it is the folder Desktop of the data of all users.
		/// </summary>
		public static string Desktop(WorkPathType type)
		{
			if (type == WorkPathType.Local)
			{
				return Folder(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory));
			}
			string path = Environment.GetFolderPath(Environment.SpecialFolder.CommonDesktopDirectory);
			if (path.Length == 0)
			{
				path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Desktop");
			}
			return Folder(path);
		}

		private static string Folder(string path)
		{
			Directory.CreateDirectory(path);
			return path + Path.DirectorySeparatorChar;
		}
	}
}
