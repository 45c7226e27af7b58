using System;
using System.IO;
using System.Reflection;

namespace Library
{
	/// <summary>
	/// Runs a plug-in: the assembly name.DLL (in any case) in the folder rpath, whose public class name has
	/// the method "public static void Invoke(Packet data, string action, CallbackExternalAction
	/// callback)". The plug-in reads and writes the packet it is handed.
	/// </summary>
	public class ExternalLoad
	{
		public static void Invoke(string rpath, string name, Packet data, string action, CallbackExternalAction callback)
		{
			string file = Path.Combine(rpath, name + ".DLL");
			foreach (string f in Directory.GetFiles(rpath))
			{
				if (String.Compare(Path.GetFileName(f), name + ".DLL", true) == 0) file = f;
			}
			if (!File.Exists(file))
			{
				throw new Exception("Plug-in \"" + file + "\" not found");
			}
			foreach (Type t in Assembly.LoadFrom(file).GetExportedTypes())
			{
				if (String.Compare(t.Name, name, true) == 0)
				{
					MethodInfo m = t.GetMethod("Invoke", new Type[] { typeof(Packet), typeof(string), typeof(CallbackExternalAction) });
					try
					{
						m.Invoke(null, new object[] { data, action, callback });
					}
					catch (TargetInvocationException err)
					{
						throw err.GetBaseException();
					}
					return;
				}
			}
			throw new Exception("Plug-in \"" + name + "\" has no class \"" + name + "\"");
		}

		/// <summary>
		/// The same for a packet given as markup (without its root), which comes back changed.
		/// </summary>
		public void Invoke(string path, string name, ref string packet, string parm)
		{
			Packet data = new Packet();
			data.MarkupIn("<Packet>" + packet + "</Packet>", "Packet");
			Invoke(path, name, data, parm, null);
			packet = data.MarkupOut(false);
		}
	}
}
