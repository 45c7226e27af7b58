using System.Collections;
using System.Xml;
using Library;
using DataNetModule;

namespace MelmeVex
{
	/// <summary>
	/// Folds a contract's account rows into summary packets, from the figures each account keeps
	/// (UtilityAccount.Refresh): the account-level twin of StreamTrans.
	/// </summary>
	public class StreamAccount
	{
		/// <summary>
		/// The "Account" children of the type, in child order.
		/// </summary>
		static public ArrayList Make( BasicNodeData n_contract, AccountType type )
		{
			ArrayList s_account = new ArrayList();

			foreach( BasicNodeData d in n_contract.my_child )
			{
				if( string.Compare( d.my_table.MyName, "Account", true ) == 0 &&
					d.my_table["Type"].GetInt64() == (long) type )
				{
					s_account.Add( ModuleData.FromTable( d.my_table ));
				}
			}

			return s_account;
		}

		/// <summary>
		/// The last sponsor kept in the Stats ("&lt;Stats&gt;&lt;LastSponsor .. /&gt;") of the last
		/// account that has one, as "LastSponsor"; with none, "LastSponsor" is left out.
		/// </summary>
		static public Packet Stats( ArrayList s_account )
		{
			Packet stats = new Packet();

			foreach( ModuleData d in s_account )
			{
				string s = (string) d.GetField( "Stats" );

				if( s.Length > 0 )
				{
					XmlDocument doc = new XmlDocument();
					doc.LoadXml( s );

					XmlElement e = (XmlElement) doc.DocumentElement.SelectSingleNode( "LastSponsor" );

					if( e != null )
					{
						StatLastSponsor stat_sponsor = new StatLastSponsor();
						stat_sponsor.MarkupIn( e );
						stats["LastSponsor"] = stat_sponsor.GetPacket();
					}
				}
			}

			return stats;
		}

		/// <summary>
		/// The sum of the accounts' totals as a balance of an account of class a_class: the total of
		/// an account of the other class counts with its sign turned.
		/// </summary>
		static public Packet Total( long a_class, ArrayList s_account )
		{
			Packet  totals   = new Packet();
			decimal dc_total = 0m;

			foreach( ModuleData d in s_account )
			{
				decimal dc_amount = (decimal) d.GetField( "Total" );

				if( (long) d.GetField( "Class" ) == a_class )
					dc_total += dc_amount;
				else
					dc_total -= dc_amount;
			}

			totals["Total"] = dc_total;

			return totals;
		}
	}
}
