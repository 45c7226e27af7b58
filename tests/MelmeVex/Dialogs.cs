using System;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;

namespace Tests.MelmeVex
{
	/// <summary>
	/// A test of dialogs, run in a folder of its own, where the dialogs keep their places; with
	/// the ways a user reaches their controls.
	/// </summary>
	public abstract class Dialogs : IDisposable
	{
		private string folder = Environment.CurrentDirectory;

		protected Dialogs()
		{
			Environment.CurrentDirectory = Temp.Folder();
		}

		public void Dispose()
		{
			Environment.CurrentDirectory = folder;
		}

		protected static Control Find(Form f, string name)
		{
			return Find<Control>(f, name);
		}

		protected static T Find<T>(Form f, string name) where T : Control
		{
			return (T)f.Controls.Find(name, true)[0];
		}

		protected static void Click(Form f, string name)
		{
			Find<Button>(f, name).PerformClick();
		}

		/// <summary>
		/// Raises a control's event as the user's mouse does.
		/// </summary>
		protected static void Raise(Control c, string on, EventArgs e)
		{
			typeof(Control).GetMethod(on, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(c, new object[] { e });
		}

		/// <summary>
		/// Money as "$1,234.50", negative as "($250.00)", whatever the machine's culture.
		/// </summary>
		protected static NumberFormatInfo Dollars()
		{
			NumberFormatInfo info = (NumberFormatInfo)CultureInfo.InvariantCulture.NumberFormat.Clone();
			info.CurrencySymbol = "$";
			return info;
		}
	}
}
