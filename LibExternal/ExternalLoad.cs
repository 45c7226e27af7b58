using System;
using System.IO;
using System.Reflection;

namespace Library
{
	/// <summary>
	/// Runs a plug-in: the assembly name.DLL (in any case) in the folder rpath, whose public class
	/// name has a method "public static void Invoke(..)": for the module's plug-ins "(Packet data,
	/// string action, CallbackExternalAction callback)"; they read and write the packet handed.
	/// </summary>
	public class ExternalLoad
	{
		public static void Invoke(string rpath, string name, Packet data, string action, CallbackExternalAction callback)
		{
			Invoke(rpath, name, new Type[] { typeof(Packet), typeof(string), typeof(CallbackExternalAction) }, new object[] { data, action, callback });
		}

		/// <summary>
		/// Runs the plug-in's public static Invoke that takes arguments of the given types.
		/// </summary>
		public static void Invoke(string rpath, string name, Type[] types, object[] args)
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
				MethodInfo m = t.GetMethod("Invoke", BindingFlags.Public | BindingFlags.Static, null, types, null);
				if (String.Compare(t.Name, name, true) == 0 && m != null)
				{
					try
					{
						m.Invoke(null, args);
					}
					catch (TargetInvocationException err)
					{
						throw err.GetBaseException();
					}
					return;
				}
			}
			throw new Exception("Plug-in \"" + name + "\" has no class \"" + name + "\" with its Invoke");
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
