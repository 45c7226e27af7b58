using System;
using System.Drawing.Printing;
using System.Reflection;

namespace Library
{
	/// <summary>
	/// The state of the printers the system knows.
	/// </summary>
	public class Printer
	{
		/// <summary>
		/// Whether the named printer is in error: true when it is unknown or the print system says it
		/// is stopped. Mono reads the state from CUPS; where the framework gives no state, a known
		/// printer is not in error.
		/// </summary>
		public static bool StatusError(string name)
		{
			bool known = false;
			foreach (string installed in PrinterSettings.InstalledPrinters)
			{
				if (installed == name) known = true;
			}
			if (!known) return true;
			Type sys = typeof(PrinterSettings).Assembly.GetType("System.Drawing.Printing.SysPrn");
			if (sys == null) return false;
			object[] info = { name, null, null, null, null };
			sys.GetMethod("GetPrintDialogInfo", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, info);
			return (string)info[3] == "Stopped";
		}
	}
}
