using System.IO;
using Library;
using MelmeVex;

namespace DataNetWeb
{
	/// <summary>
	/// The store of the web calls: the module's store on the database that the token file
	/// WebStore.Init beside this assembly names (Database=file, relative to this folder).
	/// </summary>
	public class WebStore : UtilityStore
	{
		public WebStore() : this(Settings())
		{
		}

		private WebStore(InitFile init) : base(Path.Combine(new AssemblyInfo().RPath, init.GetString("Database")), init.GetString("Signature"))
		{
		}

		private static InitFile Settings()
		{
			InitFile init = new InitFile();
			init.FileLoad(Path.Combine(new AssemblyInfo().RPath, "WebStore.Init"));
			return init;
		}
	}
}
