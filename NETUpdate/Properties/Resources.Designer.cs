namespace NETUpdate.Properties
{
	/// <summary>
	/// The pictures of Resources.resx (blank placeholders).
	/// </summary>
	internal class Resources
	{
		private static System.Resources.ResourceManager manager = new System.Resources.ResourceManager("NETUpdate.Properties.Resources", typeof(Resources).Assembly);

		internal static System.Drawing.Bitmap Internet_Update
		{
			get { return (System.Drawing.Bitmap)manager.GetObject("Internet_Update"); }
		}
	}
}
