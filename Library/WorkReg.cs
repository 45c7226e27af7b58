using Microsoft.Win32;

namespace Library
{
	/// <summary>
	/// Close, User and ReadOnly are zero, so these are the defaults when unset.
	/// </summary>
	public enum WorkRegState { Close = 0, Open = 1, OpenToPath = 2 }
	public enum WorkRegType { User = 0, Machine = 1 }
	public enum WorkRegMode { ReadOnly = 0, Write = 1, WriteCreate = 2 }

	/// <summary>
	/// Where a build of a gate keeps its registry values: Software\gate\build.
	/// </summary>
	public class WorkReg
	{
		public static string PathToBuild(string gate, string build)
		{
			return "Software\\" + gate + "\\" + build;
		}

		public static bool KeyPath(WorkRegKey key, string path)
		{
			return key.OpenPath(path);
		}

		public static bool KeyBuild(WorkRegKey key, string gate, string build)
		{
			return key.OpenPath(PathToBuild(gate, build));
		}
	}
}
