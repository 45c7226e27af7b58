/*
 * Collects lottery transactions in sorted order. Each Append builds a ReportLotteryTrans from a
 * contract row and a transaction row and inserts it before the first entry that sorts after it
 * under ReportLotteryTrans.Compare, so equal entries stay in arrival order. TotalCount is the list
 * length.
 */
using System.Collections;

using Library;

namespace MelmeVex
{
    // -------------------------------------------------------------------
    public class ReportLotteryResult
    {
        //
        // Members
        //
        public ReportMyInfo my_info;

        public ArrayList list;

        //
        // Methods
        //
        public ReportLotteryResult(
            ReportMyInfo my_info)
        {
            this.my_info = my_info;
            this.list = new ArrayList();
        }

        public int TotalCount
        {
            get
            {
                return list.Count;
            }
        }

        public void Append(
            TableBasic t_contract,
            TableBasic t_trans)
        {
            ReportLotteryTrans trans = new ReportLotteryTrans(
                t_contract, t_trans);
            int list_count = list.Count;
            int i = 0;
            for (; i < list_count; ++i)
            {
                if (trans.Compare((ReportLotteryTrans)list[i]) < 0)
                {
                    break;
                }
            }
            list.Insert(i, trans);
        }
    }
}
