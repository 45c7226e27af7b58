using System;
using System.Collections;
using System.Xml;
using Library;
using DataNetModule;
using DataNetCommon;

namespace MelmeVex
{
	/// <summary>
	/// Rewrites an account's stored figures from its transactions: the paid flags of its charges
	/// (RefreshTrans), its last sponsor (in Stats) and its balance (Total, in the sense of its
	/// Class), as StreamTrans works them out.
	/// </summary>
	public class UtilityAccount
	{
		public static void Refresh(BasicNodeData n_account, UtilityStore store)
		{
			ArrayList s_trans = StreamTrans.Make(n_account);
			if (RefreshTrans.IsPaid(s_trans))
			{
				foreach (BasicNodeData n in n_account.my_child)
				{
					if (String.Compare(n.my_table.MyName, "TransItem", true) == 0)
					{
						store.Update(n.my_table, null);
					}
				}
			}

			ModuleData d_account = ModuleData.FromTable(n_account.my_table);
			bool account_up = false;

			string old_stats = (string) d_account.GetField("Stats");
			Packet stat_packet = StreamTrans.Stats(s_trans);
			XmlDocument doc = new XmlDocument();
			if (stat_packet.TestValue("LastSponsor"))
			{
				XmlElement e = doc.CreateElement("LastSponsor");
				doc.AppendChild(e);
				new StatLastSponsor(stat_packet.GetPacket("LastSponsor")).MarkupOut(e);
			}
			string new_stats = DataNetStats.Revise(old_stats, "LastSponsor", doc);
			if (String.Compare(old_stats, new_stats, true) != 0)
			{
				d_account.SetField("Stats", new_stats);
				account_up = true;
			}

			decimal old_total = (decimal) d_account.GetField("Total");
			decimal new_total = StreamTrans.Total((long) d_account.GetField("Class"), s_trans).GetDecimal("Total");
			if (old_total != new_total)
			{
				d_account.SetField("Total", new_total);
				account_up = true;
			}

			if (account_up) store.Update(n_account.my_table, null);
		}
	}
}
