namespace NETUpdate
{
	/// <summary>
	/// Tells of the error that stopped the update.
	/// </summary>
	public class FormErrFatal : FormErrLog
	{
		public FormErrFatal(string error) : base(error)
		{
			LabelTitle.Text = "The update could not be completed:";
			Text = "Internet Update - Error";
		}
	}
}
