using System;
using System.Text;
using System.Collections;
using LibPacket = Library.Packet;
using LibTableBasic = Library.TableBasic;
using LibBasicNodeData = Library.BasicNodeData;
using ModuleData = DataNetModule.ModuleData;

namespace MelmeVex
{
	/// <summary> A rebate stream handler. </summary>
	public class StreamRebate
	{
		/// <summary> Make rebate list. </summary>
		/// <param name="n_contract"> The contract node to load from. </param>
		public static ArrayList Make(
			LibBasicNodeData  n_contract
			)
		{
			ArrayList result = new ArrayList();
			// Results keep the order of the contract's children.
			foreach (LibBasicNodeData n in n_contract.my_child)
			{
				// Table names are matched ignoring case, so "rebate" and "REBATE" both count;
				// every other child type is skipped.
				if (0 == String.Compare(((Library.Table)n.my_table).MyName,"Rebate",true))
				{
					result.Add(ModuleData.FromTable(n.my_table));
				}
			}
			return result;
		}

		/// <summary> Rebate lookup. </summary>
		/// <param name="d_open"> The starting date. </param>
		/// <param name="s_rebate"> The rebate list. </param>
		public static LibPacket DateLast(
			System.DateTime  d_open,
			ArrayList s_rebate
			)
		{
			LibPacket result = new LibPacket();
			// With no automatic rebates, the opening date, without its time, is returned.
			System.DateTime d_result = d_open.Date;
			for (int i=0,j=s_rebate.Count; i<j; i++)
			{
				ModuleData d_rebate = (ModuleData)s_rebate[i];
				bool b_auto = (bool)d_rebate.GetFieldAs("IsAuto",typeof(bool));
				// The last automatic rebate in list order wins, not the latest date, so the list
				// must already be in date order for this to give the most recent one.
				if (b_auto)
				{
					// The time of day is dropped so the result compares as a whole day.
					d_result = ((System.DateTime)d_rebate.GetField("DateRebate")).Date;
				}
			}
			result["DateRebate"] = d_result;
			return result;
		}
	} // End of class.
} // End of namespace.
