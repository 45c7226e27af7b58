/*
 * Delegates for handing in helpers: a service call that gives an XML reply, a data reader by path,
 * and a script engine maker that is passed the other callbacks, itself included.
 */
using System.Xml;
using Library;

namespace NETUpdate
{
	public delegate XmlDocument CallbackService(string the_gate, string the_key, string the_service, string the_command, string parameters);
	public delegate ScriptEngine CallbackEngine(string the_gate, string the_key, string group_name, string build_name, string build_path, string build_data, CallbackStatus do_status, CallbackService do_service, CallbackEngine get_engine, CallbackData get_data);
	public delegate string CallbackData(string the_path, CallbackStatus do_status);
}
