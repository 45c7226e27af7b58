// Stand-in for the product's update server, used for running and testing NETUpdate here.
// Listens on 127.0.0.1 and answers the SOAP 1.1 "Service(data, hash)" call of NETUpdate.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;

namespace UpdateServer
{
	public static class Program
	{
		const string SoapNamespace = "http://schemas.xmlsoap.org/soap/envelope/";
		const string ServiceNamespace = "http://tempuri.org/";

		public static int Main(string[] args)
		{
			if (args.Length < 3)
			{
				Console.Error.WriteLine("Usage: UpdateServer.exe <port> <root-folder> <gate>=<key> [<gate>=<key> ...]");
				return 1;
			}
			int port = int.Parse(args[0]);
			Dictionary<string, string> gates = new Dictionary<string, string>();
			for (int i = 2; i < args.Length; i++)
			{
				int equal = args[i].IndexOf('=');
				if (equal <= 0)
				{
					Console.Error.WriteLine("Bad gate argument: " + args[i]);
					return 1;
				}
				gates[args[i].Substring(0, equal)] = args[i].Substring(equal + 1);
			}
			UpdateService service = new UpdateService(args[1], gates);

			string prefix = "http://127.0.0.1:" + port + "/";
			HttpListener listener = new HttpListener();
			listener.Prefixes.Add(prefix);
			listener.Start();
			Console.WriteLine("Listening on " + prefix);
			while (true)
			{
				HttpListenerContext context = listener.GetContext();
				try
				{
					Serve(context, service);
				}
				catch (Exception ex)
				{
					Console.Error.WriteLine(ex.Message);
				}
				finally
				{
					context.Response.Close();
				}
			}
		}

		static void Serve(HttpListenerContext context, UpdateService service)
		{
			if (context.Request.HttpMethod != "POST")
			{
				context.Response.StatusCode = 405;
				return;
			}
			string request;
			using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
			{
				request = reader.ReadToEnd();
			}
			string data;
			string hash;
			try
			{
				XmlDocument doc = new XmlDocument();
				doc.LoadXml(request);
				XmlNamespaceManager ns = new XmlNamespaceManager(doc.NameTable);
				ns.AddNamespace("soap", SoapNamespace);
				ns.AddNamespace("t", ServiceNamespace);
				XmlNode call = doc.SelectSingleNode("/soap:Envelope/soap:Body/t:Service", ns);
				if (call == null)
				{
					throw new Exception("Expected a Service call");
				}
				data = ReadText(call.SelectSingleNode("t:data", ns));
				hash = ReadText(call.SelectSingleNode("t:hash", ns));
			}
			catch (Exception ex)
			{
				Reply(context.Response, 500, WriteFault(ex.Message));
				return;
			}
			string result = service.Handle(data, hash);
			Reply(context.Response, 200, WriteResponse(result));
		}

		static string ReadText(XmlNode node)
		{
			return node == null ? "" : node.InnerText;
		}

		static void Reply(HttpListenerResponse response, int status, byte[] body)
		{
			response.StatusCode = status;
			response.ContentType = "text/xml; charset=utf-8";
			response.ContentLength64 = body.Length;
			response.OutputStream.Write(body, 0, body.Length);
		}

		static byte[] WriteResponse(string result)
		{
			return WriteEnvelope(writer =>
			{
				writer.WriteStartElement("ServiceResponse", ServiceNamespace);
				writer.WriteElementString("ServiceResult", ServiceNamespace, result);
				writer.WriteEndElement();
			});
		}

		static byte[] WriteFault(string message)
		{
			return WriteEnvelope(writer =>
			{
				writer.WriteStartElement("soap", "Fault", SoapNamespace);
				writer.WriteElementString("faultcode", "soap:Client");
				writer.WriteElementString("faultstring", message);
				writer.WriteEndElement();
			});
		}

		static byte[] WriteEnvelope(Action<XmlWriter> writeBody)
		{
			MemoryStream stream = new MemoryStream();
			XmlWriterSettings settings = new XmlWriterSettings();
			settings.Encoding = new UTF8Encoding(false);
			using (XmlWriter writer = XmlWriter.Create(stream, settings))
			{
				writer.WriteStartDocument();
				writer.WriteStartElement("soap", "Envelope", SoapNamespace);
				writer.WriteAttributeString("xmlns", "soap", null, SoapNamespace);
				writer.WriteAttributeString("xmlns", "xsi", null, "http://www.w3.org/2001/XMLSchema-instance");
				writer.WriteAttributeString("xmlns", "xsd", null, "http://www.w3.org/2001/XMLSchema");
				writer.WriteStartElement("soap", "Body", SoapNamespace);
				writeBody(writer);
				writer.WriteEndElement();
				writer.WriteEndElement();
				writer.WriteEndDocument();
			}
			return stream.ToArray();
		}
	}
}
