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
		/// The status of the named printer, as Canvas.Status reads it: true when the printer is known
		/// and the print system does not say it is stopped, false when it is unknown or stopped. Mono
		/// reads the state from CUPS; where the framework gives no state, a known printer is good.
		/// </summary>
		public static bool StatusError(string name)
		{
			bool known = false;
			foreach (string installed in PrinterSettings.InstalledPrinters)
			{
				if (installed == name) known = true;
			}
			if (!known) return false;
			Type sys = typeof(PrinterSettings).Assembly.GetType("System.Drawing.Printing.SysPrn");
			if (sys == null) return true;
			object[] info = { name, null, null, null, null };
			sys.GetMethod("GetPrintDialogInfo", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, info);
			return (string)info[3] != "Stopped";
		}
	}
}
