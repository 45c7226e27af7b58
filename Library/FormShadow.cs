using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace Library
{
	/// <summary>
	/// A dark, half-clear window that lies under another one as its shadow and fades in and out
	/// with it.
	/// </summary>
	public class FormShadow : Form
	{
		private const int Depth = 8;
		private const double Dark = 0.4;
		private const int Steps = 5;

		public FormShadow()
		{
			FormBorderStyle = FormBorderStyle.None;
			BackColor = Color.Black;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.Manual;
			Opacity = 0;
		}

		/// <summary>
		/// Shows the shadow, still clear, as a window of owner.
		/// </summary>
		public void Start(Form owner)
		{
			Show(owner);
		}

		/// <summary>
		/// Puts the shadow under form, moved down and right by its depth.
		/// </summary>
		public void ShadowTo(Form form)
		{
			Bounds = new Rectangle(form.Left + Depth, form.Top + Depth, form.Width, form.Height);
			form.BringToFront();
		}

		public void FadeIn(Form form)
		{
			for (int i = 1; i <= Steps; i++) Level(form, i);
		}

		public void FadeOut(Form form)
		{
			for (int i = Steps - 1; i >= 0; i--) Level(form, i);
		}

		private void Level(Form form, int step)
		{
			Opacity = Dark * step / Steps;
			form.Opacity = (double)step / Steps;
			Update();
			form.Update();
			Thread.Sleep(20);
		}

		public void Stop()
		{
			Hide();
		}
	}
}
