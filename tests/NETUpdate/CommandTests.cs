/*
 * Each test opens an UpdateRun, puts files, registry values or server packages in place, runs a
 * script of NETUpdate commands and checks the results on disk, in the registry or in NETUpdate's
 * log. A script is lines split by CRLF, each a command and its quoted arguments; some commands set
 * a named variable that a later JumpIf tests to skip ahead to a Label. Run asserts that no dialog
 * appears, so a failing command fails the test, while the last test uses Show to capture the error
 * dialog. The using blocks dispose each run, which removes its data folders and registry key.
 */
using System;
using System.IO;
using Library;
using Microsoft.Win32;
using Xunit;

namespace Tests.NETUpdate
{
	/// <summary>
	/// Each script command, sent in a package's script and run by NETUpdate as a user runs it.
	/// </summary>
	public class CommandTests
	{
		[Fact]
		public void FileCommandsWorkInTheProgramFolder()
		{
			using (UpdateRun run = new UpdateRun())
			{
				// a.txt exists, so JumpIf skips the FileDelete and a.txt is still there
				// afterwards.
				File.WriteAllText(run.App + "a.txt", "A");
				// Two .tmp files check that FileDelete accepts a wildcard.
				File.WriteAllText(run.App + "x.tmp", "");
				File.WriteAllText(run.App + "y.tmp", "");
				run.Run(
					"FileExist \"a.txt\" have\r\n" +
					"JumpIf have copy\r\n" +
					"FileDelete \"a.txt\"\r\n" +
					"Label copy\r\n" +
					"FileCopy \"a.txt\" \"b.txt\"\r\n" +
					"FileRename \"b.txt\" \"c.txt\"\r\n" +
					"FileDelete \"*.tmp\"\r\n" +
					"FolderMake \"made\\deep\"\r\n");
				Assert.Equal("A", File.ReadAllText(run.App + "a.txt"));
				// b.txt was renamed to c.txt, so only c.txt holds the copy.
				Assert.Equal("A", File.ReadAllText(run.App + "c.txt"));
				Assert.False(File.Exists(run.App + "b.txt"));
				Assert.Empty(Directory.GetFiles(run.App, "*.tmp"));
				// FolderMake creates every missing level of a nested path.
				Assert.True(Directory.Exists(run.App + "made/deep"));
			}
		}

		[Fact]
		public void TreeCopyCopiesSubfolders()
		{
			using (UpdateRun run = new UpdateRun())
			{
				// The package's files are in the program folder before the script runs, so
				// TreeCopy finds src there and copies its subfolder too.
				run.Server.Put("1.1\\App", "src/one.txt", "1");
				run.Server.Put("1.1\\App", "src/sub/two.txt", "2");
				run.Run("TreeCopy \"src\" \"dst\"\r\n");
				Assert.Equal("1", File.ReadAllText(run.App + "dst/one.txt"));
				Assert.Equal("2", File.ReadAllText(run.App + "dst/sub/two.txt"));
			}
		}

		[Fact]
		public void DataCommandsWorkInTheBuildsDataFolder()
		{
			using (UpdateRun run = new UpdateRun())
			{
				// Data commands act on this build's data folder under the gate, not on the program
				// folder.
				string data = run.Data("App");
				File.WriteAllText(data + "old.log", "");
				File.WriteAllText(data + "keep.txt", "K");
				// A resource with one entry; DataExtract writes the entry's text to a file of that
				// name and sets the file's write time from its Date attribute.
				run.Server.Put("1.1\\App", "Data.res",
					"<Resource><Entry Name=\"Init.txt\" Date=\"2020-05-06 07:08:09\">Token=1</Entry></Resource>");
				run.Run(
					"DataExist \"keep.txt\" have\r\n" +
					"JumpIf have go\r\n" +
					"DataDelete \"keep.txt\"\r\n" +
					"Label go\r\n" +
					"DataDelete \"*.log\"\r\n" +
					"DataRename \"keep.txt\" \"kept.txt\"\r\n" +
					"DataExtract \"Init.txt\" \"Data.res\"\r\n");
				Assert.False(File.Exists(data + "old.log"));
				Assert.Equal("K", File.ReadAllText(data + "kept.txt"));
				Assert.Equal("Token=1", File.ReadAllText(data + "Init.txt"));
				Assert.Equal(new DateTime(2020, 5, 6, 7, 8, 9), File.GetLastWriteTime(data + "Init.txt"));
			}
		}

		/// <summary>
		/// With over true, the source build's files and values replace those already in the target;
		/// with false the target keeps its own. Either way the rest moves across, and the source
		/// data folder is left empty and its registry key removed.
		/// </summary>
		[Theory]
		[InlineData("true", "from")]
		[InlineData("false", "to")]
		public void RollMovesDataAndRegistryToAnotherBuild(string over, string kept)
		{
			using (UpdateRun run = new UpdateRun())
			{
				File.WriteAllText(run.Data("App") + "both.txt", "from");
				Directory.CreateDirectory(run.Data("App") + "sub");
				File.WriteAllText(run.Data("App") + "sub/only.txt", "from");
				File.WriteAllText(run.Data("New") + "both.txt", "to");
				SetValue(run, "App", "Both", "from");
				SetValue(run, "App\\sub", "Only", "from");
				SetValue(run, "New", "Both", "to");
				run.Run(
					"RollData \"" + run.Gate + "\" \"New\" " + over + "\r\n" +
					"RollRegistry \"" + run.Gate + "\" \"New\" " + over + "\r\n");
				Assert.Equal(kept, File.ReadAllText(run.Data("New") + "both.txt"));
				Assert.Equal("from", File.ReadAllText(run.Data("New") + "sub/only.txt"));
				Assert.Empty(Directory.GetFileSystemEntries(run.Data("App")));
				Assert.Equal(kept, GetValue(run, "New", "Both"));
				Assert.Equal("from", GetValue(run, "New\\sub", "Only"));
				Assert.Null(Registry.CurrentUser.OpenSubKey("Software\\" + run.Gate + "\\App"));
			}
		}

		[Fact]
		public void InitAndRegistryTokensAreReadAndWritten()
		{
			using (UpdateRun run = new UpdateRun())
			{
				// Reading the missing token None leaves none so that JumpIf none does not jump,
				// and "missing" gets written; RegistryGet with "" reads the App build key, and
				// RegistrySet "sub" writes below it.
				File.WriteAllText(run.Data("App") + "App.ini", "Size=3\r\n");
				SetValue(run, "App", "Given", "x");
				run.Run(
					"InitTokenGet \"App.ini\" \"Size\" size\r\n" +
					"InitTokenGet \"App.ini\" \"None\" none\r\n" +
					"InitTokenSet \"App.ini\" \"Copy\" size\r\n" +
					"RegistryGet \"\" \"Given\" given\r\n" +
					"RegistrySet \"sub\" \"Copy\" given\r\n" +
					"InitTokenSet \"App.ini\" \"Given\" given\r\n" +
					"JumpIf none end\r\n" +
					"InitTokenSet \"App.ini\" \"None\" \"missing\"\r\n" +
					"Label end\r\n");
				InitFile ini = run.Ini("App.ini");
				Assert.Equal("3", ini.GetString("Copy"));
				Assert.Equal("x", ini.GetString("Given"));
				Assert.Equal("missing", ini.GetString("None"));
				Assert.Equal("x", GetValue(run, "App\\sub", "Copy"));
			}
		}

		[Fact]
		public void DesktopCommandsWorkForTheUserAndForAll()
		{
			using (UpdateRun run = new UpdateRun())
			{
				string name = run.Gate + ".txt";
				// One desktop path for the current user and one for all users; the finally block
				// deletes both whatever the outcome.
				string user = WorkPath.Desktop(WorkPathType.Local) + name;
				string all = WorkPath.Desktop(WorkPathType.Common) + name;
				try
				{
					File.WriteAllText(run.App + name, "link");
					// The all-users file exists beforehand, so DesktopExist sets there, the second
					// DesktopUpdate is skipped, and DesktopDelete ALL removes that file.
					File.WriteAllText(all, "old");
					run.Run(
						"DesktopUpdate \"" + name + "\"\r\n" +
						"DesktopExist \"" + name + "\" there \"ALL\"\r\n" +
						"JumpIf there end\r\n" +
						"DesktopUpdate \"" + name + "\" \"ALL\"\r\n" +
						"Label end\r\n" +
						"DesktopDelete \"" + name + "\" \"ALL\"\r\n");
						Assert.Equal("link", File.ReadAllText(user));
					Assert.False(File.Exists(all));
				}
				finally
				{
					File.Delete(user);
					File.Delete(all);
				}
			}
		}

		[Fact]
		public void ExternalRunsAPlugInOnThePacket()
		{
			using (UpdateRun run = new UpdateRun())
			{
				// The package serves both assemblies into the program folder; External names the
				// assembly and method as ContractPlan|CanReinstate.
				run.Server.Put("1.1\\App", "LibExternal.DLL", File.ReadAllBytes(Path.Combine(Temp.Bin, "LibExternal.dll")));
				run.Server.Put("1.1\\App", "ContractPlan.DLL", File.ReadAllBytes(Path.Combine(Temp.Bin, "ContractPlan.dll")));
				// DateClosed a year back is read into a variable of the same name, and the plug-in
				// answers with CanReinstate True, which is then written to the file.
				File.WriteAllText(run.Data("App") + "Policy.ini", "DateClosed=" + MyConvert.ToString(DateTime.Today.AddYears(-1)) + "\r\n");
				run.Run(
					"InitTokenGet \"Policy.ini\" \"DateClosed\" DateClosed\r\n" +
					"External \"ContractPlan|CanReinstate\"\r\n" +
					"InitTokenSet \"Policy.ini\" \"CanReinstate\" CanReinstate\r\n");
				Assert.Equal("True", run.Ini("Policy.ini").GetString("CanReinstate"));
			}
		}

		[Fact]
		public void CoLoAndChildUpdateFetchOtherPackages()
		{
			using (UpdateRun run = new UpdateRun())
			{
				// Extra and Child are packages of the same group: CoLoUpdate brings Extra's files
				// into the program folder, while ChildUpdate installs Child into the plug
				// subfolder and runs Child.script there.
				run.Server.Put("1.1\\Extra", "extra.txt", "E");
				run.Server.Put("1.1\\Child", "child.txt", "C");
				run.Server.Put("1.1\\Child", "deep/more.txt", "M");
				run.Server.Put("1.1", "Child.script", "FileCopy \"child.txt\" \"copy.txt\"\r\n");
				run.Run(
					"CoLoUpdate \"" + run.Gate + "\" \"secret\" \"Extra\"\r\n" +
					"ChildUpdate \"plug\" \"" + run.Gate + "\" \"secret\" \"1.1\\Child\"\r\n");
				Assert.Equal("E", File.ReadAllText(run.App + "extra.txt"));
				Assert.Equal("C", File.ReadAllText(run.App + "plug/copy.txt"));
				Assert.Equal("M", File.ReadAllText(run.App + "plug/deep/more.txt"));
				// The log's Activity part lists each file the child update brought in, with a
				// backslash path.
				Assert.Contains("Update file \"deep\\more.txt\"", run.LogPart("Activity"));
			}
		}

		[Fact]
		public void AFailedCommandIsShownInsteadOfStartingTheApp()
		{
			using (UpdateRun run = new UpdateRun())
			{
				UpdateTests.Executable(run.App + "App", UpdateTests.AppScript);
				run.Server.Put("1.1", "App.script", "DataExtract \"x\" \"None.res\"\r\nResult \"App\"\r\n");
				// The expected error gives the line and command, then the cause, with each nested
				// cause in braces.
				string error = "Line 1 DataExtract {Cannot extract data \"x\" from resource \"" + run.App + "None.res\" {File \"" + run.App + "None.res\" not found}}\r\n";
				// Exactly one dialog appears, the error log form with the message, the error text
				// and OK; ran.txt stays absent, so the app was not started.
				Assert.Equal("FormErrLog: The update finished with errors: | " + error + " | OK", Assert.Single(run.Show("secret", "App")));
				Assert.Equal(error, run.LogPart("ErrorLog"));
				Assert.False(File.Exists(run.App + "ran.txt"));
			}
		}

		/// <summary>
		/// Values sit under Software\gate in the current user's hive, with the build key and any
		/// subkey after it.
		/// </summary>
		private static void SetValue(UpdateRun run, string key, string name, string value)
		{
			RegistryKey k = Registry.CurrentUser.CreateSubKey("Software\\" + run.Gate + "\\" + key);
			k.SetValue(name, value);
			k.Close();
		}

		/// <summary>
		/// The key must exist, because OpenSubKey gives null for a missing one and k.GetValue would
		/// then throw.
		/// </summary>
		private static string GetValue(UpdateRun run, string key, string name)
		{
			RegistryKey k = Registry.CurrentUser.OpenSubKey("Software\\" + run.Gate + "\\" + key);
			string value = (string)k.GetValue(name);
			k.Close();
			return value;
		}
	}
}
