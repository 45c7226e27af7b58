/*
 * A SOAP client for the update server's single call, which sends a data string with its hash and
 * returns the reply string; no Url is set here, so one must be set on the instance before Service
 * is called.
 */
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;

namespace NETUpdate
{
	/// <summary>
	/// Client of the update server's SOAP service.
	/// </summary>
	[WebServiceBinding(Name = "ManagerSoap", Namespace = "http://tempuri.org/")]
	public class ManagerSoap : SoapHttpClientProtocol
	{
		[SoapDocumentMethod("http://tempuri.org/Service", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public string Service(string data, string hash)
		{
			// Invoke sends data and hash in this order as a wrapped document/literal request and
			// returns the reply's values as an array, with the string result first.
			object[] results = Invoke("Service", new object[] { data, hash });
			return (string)results[0];
		}
	}
}
