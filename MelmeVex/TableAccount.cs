using Library;

namespace MelmeVex
{
	/// <summary>
	/// Copies an Account row into a packet.
	/// </summary>
	public class TableAccount
	{
		/// <summary>
		/// The dates are copied only when set, and DataFixed, packet markup, only when not empty.
		/// </summary>
		public static void Pull(Packet p, TableBasic t)
		{
			p["GuidAccount"] = t.MyGuid;
			p["Type"] = t["Type"].GetInt64();
			p["Name"] = t["Name"].GetString();
			p["Class"] = t["Class"].GetInt64();
			if (!t["DatePaidTo"].IsNull)
			{
				p["DatePaidTo"] = t["DatePaidTo"].GetDateTime();
			}
			if (!t["DueDate"].IsNull)
			{
				p["DueDate"] = t["DueDate"].GetDateTime();
			}
			p["DueBalance"] = t["DueBalance"].GetDecimal();
			p["DuePayment"] = t["DuePayment"].GetDecimal();
			string s_fixed = t["DataFixed"].GetString();
			if (s_fixed.Length > 0)
			{
				Packet p_fixed = new Packet();
				p_fixed.MarkupIn(s_fixed, "Packet");
				p["DataFixed"] = p_fixed;
			}
			p["LoanMode"] = t["LoanMode"].GetInt64();
			p["HasRate"] = t["HasRate"].GetBoolean();
			p["Total"] = t["Total"].GetDecimal();
		}
	}
}
