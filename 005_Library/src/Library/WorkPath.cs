using System;
using System.IO;

namespace Library
{
	/// <summary>
	/// The folders a product keeps its things in, for this user (Local) or for all (Common).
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
			return Path.Combine(root, gate, build) + Path.DirectorySeparatorChar;
		}

		/// <summary>
		/// The desktop folder, ending in a separator.
		/// </summary>
		public static string Desktop(WorkPathType type)
		{
			return Environment.GetFolderPath(type == WorkPathType.Common
				? Environment.SpecialFolder.CommonDesktopDirectory
				: Environment.SpecialFolder.DesktopDirectory) + Path.DirectorySeparatorChar;
		}
	}
}
