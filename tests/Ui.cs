using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>
	/// Runs UI code on its own STA thread and answers each dialog that opens, keeping its
	/// type and text.
	/// </summary>
	public class Ui
	{
		public List<string> Seen = new List<string>();
		private HashSet<Form> known = new HashSet<Form>();
		private Func<Form, DialogResult> answer;

		public Ui(Func<Form, DialogResult> answer)
		{
			this.answer = answer;
		}

		public void Run(Action body)
		{
			Exception error = null;
			Thread t = new Thread(() =>
			{
				System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
				timer.Tick += delegate { Answer(); };
				timer.Start();
				try { body(); }
				catch (Exception e) { error = e; }
				timer.Dispose();
			});
			t.SetApartmentState(ApartmentState.STA);
			t.Start();
			Assert.True(t.Join(120000), "UI did not finish");
			if (error != null) throw new Exception("UI failed", error);
		}

		private void Answer()
		{
			// A dialog shown again after it closed is answered again.
			known.RemoveWhere(f => !f.Visible);
			foreach (Form f in new List<Form>(EachForm()))
			{
				if (!f.Modal || !f.Visible || known.Contains(f)) continue;
				known.Add(f);
				Seen.Add(f.GetType().Name + ": " + TextOf(f));
				f.DialogResult = answer(f);
			}
		}

		private static IEnumerable<Form> EachForm()
		{
			foreach (Form f in Application.OpenForms) yield return f;
		}

		/// <summary>
		/// A message box's text, or the texts of a form's controls.
		/// </summary>
		public static string TextOf(Control c)
		{
			FieldInfo fi = c.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
			if (fi != null) return (string)fi.GetValue(c);
			List<string> s = new List<string>();
			foreach (Control x in c.Controls) s.Add(x.Text);
			return String.Join(" | ", s);
		}
	}
}
