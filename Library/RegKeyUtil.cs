using Microsoft.Win32;

namespace Library
{
	/// <summary>
	/// Copies and clears the values of a registry key.
	/// </summary>
	public class RegKeyUtil
	{
		/// <summary>
		/// Copies every value of from into to; one that to holds already is kept unless over.
		/// </summary>
		public static void ValueCopy(RegistryKey from, RegistryKey to, bool over)
		{
			foreach (string name in from.GetValueNames())
			{
				if (over || to.GetValue(name) == null)
				{
					to.SetValue(name, from.GetValue(name), from.GetValueKind(name));
				}
			}
		}

		public static void ValueClear(RegistryKey key)
		{
			foreach (string name in key.GetValueNames())
			{
				key.DeleteValue(name);
			}
		}
	}
}
