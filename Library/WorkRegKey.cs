using System;
using System.Collections;
using Microsoft.Win32;

namespace Library
{
	/// <summary>
	/// An open registry key of the user or the machine, opened as its mode allows, that can
	/// step into subkeys and back out.
	/// </summary>
	public class WorkRegKey
	{
		private WorkRegType type;
		private WorkRegMode mode;
		private Stack parents = new Stack();
		private string path;
		public RegistryKey Key;

		public WorkRegKey(WorkRegType type, WorkRegMode mode)
		{
			this.type = type;
			this.mode = mode;
		}

		private RegistryKey Root
		{
			get { return type == WorkRegType.Machine ? Registry.LocalMachine : Registry.CurrentUser; }
		}

		private RegistryKey Open(RegistryKey parent, string name)
		{
			if (mode == WorkRegMode.WriteCreate) return parent.CreateSubKey(name);
			return parent.OpenSubKey(name, mode == WorkRegMode.Write);
		}

		/// <summary>
		/// Opens the key at path below the root.
		/// </summary>
		internal bool OpenPath(string path)
		{
			Close();
			Key = Open(Root, path);
			if (Key == null) return false;
			this.path = path;
			return true;
		}

		public bool StepIn(string name)
		{
			RegistryKey k = Open(Key, name);
			if (k == null) return false;
			parents.Push(Key);
			Key = k;
			return true;
		}

		public void StepOut()
		{
			StepOut(false);
		}

		/// <summary>
		/// Back to the parent key; with delete, the key left is deleted with its subkeys.
		/// </summary>
		public void StepOut(bool delete)
		{
			string name = Key.Name.Substring(Key.Name.LastIndexOf('\\') + 1);
			Key.Close();
			Key = (RegistryKey)parents.Pop();
			if (delete) Key.DeleteSubKeyTree(name, false);
		}

		public void Close()
		{
			Close(false);
		}

		/// <summary>
		/// Closes the key; with delete, the key opened by path is deleted with its subkeys.
		/// </summary>
		public void Close(bool delete)
		{
			if (Key == null) return;
			while (parents.Count > 0) StepOut();
			Key.Close();
			Key = null;
			if (delete) Root.DeleteSubKeyTree(path, false);
		}
	}
}
