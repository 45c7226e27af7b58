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
		public WebStore() : base(Setting("Database"), Setting("Signature"))
		{
		}

		private static string Setting(string token)
		{
			string path = new AssemblyInfo().RPath;
			InitFile init = new InitFile();
			init.FileLoad(Path.Combine(path, "WebStore.Init"));
			string value = init.GetString(token);
			return token == "Database" ? Path.Combine(path, value) : value;
		}
	}
}
