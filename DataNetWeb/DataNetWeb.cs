namespace DataNetWeb
{
	/// <summary>
	/// The files of the web calls that ship beside this assembly.
	/// </summary>
	public static class DataNetWeb
	{
		/// <summary>
		/// The resource container (ResLoad) of the settings, each entry a token file:
		/// LocaleFormat.Init, DefaultState.Init, HomeOffice.Init and StateList.Init.
		/// </summary>
		public const string RFile = "DataNetWeb.res";
	}
}
