// Stand-in for the product's update server, used for running and testing NETUpdate here.
// Checks the gate and hash of a request and runs the Update commands GetScript and GetUpdate.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using Library;

namespace UpdateServer
{
	public class UpdateService
	{
		readonly string root;
		readonly Dictionary<string, string> gates;

		public UpdateService(string root, Dictionary<string, string> gates)
		{
			this.root = root;
			this.gates = gates;
		}

		// Answers the "data" string of a request with the result XML string.
		public string Handle(string data, string hash)
		{
			try
			{
				XmlDocument doc = new XmlDocument();
				try
				{
					doc.LoadXml(data);
				}
				catch (XmlException)
				{
					throw new Exception("Invalid data");
				}
				XmlElement request = doc["Data"];
				if (request == null)
				{
					throw new Exception("Invalid data");
				}
				string gate = GetData(request, "Gate");
				string key;
				if (!gates.TryGetValue(gate, out key))
				{
					throw new Exception("Invalid gate \"" + gate + "\"");
				}
				if (hash != ComputeHash(data + key))
				{
					throw new Exception("Invalid hash");
				}
				string service = GetData(request, "Service");
				string command = GetData(request, "Command");
				XmlElement parameter = request["Parameter"];
				if (service != "Update")
				{
					throw new Exception("Unknown service \"" + service + "\"");
				}
				if (parameter == null)
				{
					throw new Exception("Missing Parameter");
				}
				if (command == "GetScript")
				{
					return WriteResult("Script", GetScript(parameter));
				}
				if (command == "GetUpdate")
				{
					return WriteResult("Update", GetUpdate(parameter));
				}
				throw new Exception("Unknown command \"" + command + "\"");
			}
			catch (Exception ex)
			{
				return WriteError(ex.Message);
			}
		}

		string GetScript(XmlElement parameter)
		{
			string package = FindPackage(parameter);
			Dictionary<string, string> clientCrcs = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			foreach (XmlNode node in parameter.ChildNodes)
			{
				XmlElement file = node as XmlElement;
				if (file != null && file.Name == "File")
				{
					clientCrcs[NormaliseName(file.GetAttribute("Name"))] = file.GetAttribute("CRC").Trim();
				}
			}

			List<string> names = new List<string>();
			foreach (string path in Directory.GetFiles(package, "*", SearchOption.AllDirectories))
			{
				names.Add(NormaliseName(path.Substring(package.Length + 1)));
			}
			names.Sort(string.CompareOrdinal);

			StringBuilder script = new StringBuilder();
			foreach (string name in names)
			{
				string path = Path.Combine(package, ToLocalPath(name));
				byte[] bytes = File.ReadAllBytes(path);
				CRC32 crc32 = new CRC32();
				crc32.Start();
				crc32.DoData(bytes, bytes.Length);
				crc32.Stop();
				string crc = crc32.CRC.ToString(CultureInfo.InvariantCulture);
				string clientCrc;
				if (clientCrcs.TryGetValue(name, out clientCrc) && clientCrc == crc)
				{
					continue;
				}
				string date = MyConvert.ToString(File.GetLastWriteTime(path));
				script.Append("FileUpdate " + Quote(name) + " " + Quote(name) + " " + Quote(date) + " " + bytes.Length + " " + crc + "\r\n");
			}
			string scriptFile = package + ".script";
			if (File.Exists(scriptFile))
			{
				script.Append(File.ReadAllText(scriptFile, Encoding.UTF8));
			}
			return script.ToString();
		}

		string GetUpdate(XmlElement parameter)
		{
			string package = FindPackage(parameter);
			// The tag written by GetScript is the file name itself, so the name is enough to find the file.
			string name = NormaliseName(GetData(parameter, "File"));
			string path = Path.Combine(package, ToLocalPath(name));
			if (!File.Exists(path))
			{
				throw new Exception("File \"" + name + "\" not found");
			}
			byte[] bytes = File.ReadAllBytes(path);
			byte[] packed = Lzw.Compress(bytes);
			if (packed.Length < bytes.Length)
			{
				return "$Build_1.0_Mode_1$" + Convert.ToBase64String(packed);
			}
			return "$Build_1.0_Mode_0$" + Convert.ToBase64String(bytes);
		}

		// Returns the full path of the package folder <root>/<group>/<package>.
		string FindPackage(XmlElement parameter)
		{
			string group = GetData(parameter, "Group");
			string package = GetData(parameter, "Package");
			string path = Path.Combine(root, group, package);
			if (group.Length == 0 || package.Length == 0 || !Directory.Exists(path))
			{
				throw new Exception("Package \"" + group + "\\" + package + "\" not found");
			}
			return path;
		}

		static string GetData(XmlElement parent, string name)
		{
			XmlElement element = parent[name];
			return element == null ? "" : element.GetAttribute("Data");
		}

		static string NormaliseName(string name)
		{
			return name.Replace('/', '\\').TrimStart('\\');
		}

		static string ToLocalPath(string name)
		{
			return name.Replace('\\', Path.DirectorySeparatorChar);
		}

		static string Quote(string word)
		{
			return "\"" + word.Replace("\"", "\"\"") + "\"";
		}

		static string ComputeHash(string text)
		{
			using (MD5 md5 = MD5.Create())
			{
				return Convert.ToBase64String(md5.ComputeHash(Encoding.UTF8.GetBytes(text)));
			}
		}

		static string WriteResult(string name, string text)
		{
			return WriteData(writer => writer.WriteElementString(name, text));
		}

		static string WriteError(string message)
		{
			return WriteData(writer =>
			{
				writer.WriteStartElement("Error");
				writer.WriteAttributeString("Data", message);
				writer.WriteEndElement();
			});
		}

		static string WriteData(Action<XmlWriter> writeContent)
		{
			StringBuilder result = new StringBuilder();
			XmlWriterSettings settings = new XmlWriterSettings();
			settings.OmitXmlDeclaration = true;
			// Keep "\r\n" line ends of the script intact through the client's XML parser.
			settings.NewLineHandling = NewLineHandling.Entitize;
			using (XmlWriter writer = XmlWriter.Create(result, settings))
			{
				writer.WriteStartElement("Data");
				writeContent(writer);
				writer.WriteEndElement();
			}
			return result.ToString();
		}
	}
}
