using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Library
{
	/// <summary>
	/// Facts about the assembly that makes this object.
	/// </summary>
	public class AssemblyInfo
	{
		private Assembly assembly;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public AssemblyInfo()
		{
			assembly = Assembly.GetCallingAssembly();
		}

		/// <summary>
		/// The folder the assembly was loaded from, where its resource files lie, ending in a
		/// separator.
		/// </summary>
		public string RPath
		{
			get { return Path.GetDirectoryName(assembly.Location) + Path.DirectorySeparatorChar; }
		}
	}
}
