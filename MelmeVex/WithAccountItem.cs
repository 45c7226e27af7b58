/*
 * Snapshot of one statement account on a given day: its identity, balance, surrender and reserve
 * values, and its cashier and admin limits.
 */
using System;
using Library;

namespace MelmeVex
{
	public class WithAccountItem
	{
		public string Guid;
		public AccountType Type;
		public string Name;
		public DateTime DateOpened;
		
		public decimal Balance;
		public decimal Surrender;
		public decimal Reserve;

		public WithAccountLimit Cashier;
		public WithAccountLimit Admin;

		public WithAccountItem(StatementItem the_item, int i)
		{
			Guid = the_item.guid;
			Type = the_item.type;
			Name = the_item.name;
			DateOpened = the_item.d_open;
			Balance = 0;
			Surrender = 0;
			Reserve = 0;
			// Column names differ by account type. Loan accounts have no surrender column and keep
			// 0, and types not listed keep all three amounts at 0.
			switch (the_item.type)
			{
				case AccountType.Universal:
					Balance = the_item.GetDecimal(i,"GAV_");
					Surrender = the_item.GetDecimal(i,"GSV_");
					Reserve = the_item.GetDecimal(i,"Reserve");
					break;
				case AccountType.Saving:
					Balance = the_item.GetDecimal(i,"SAV_");
					Surrender = the_item.GetDecimal(i,"SSV_");
					Reserve = the_item.GetDecimal(i,"Reserve");
					break;
				case AccountType.Loan:
					Balance = the_item.GetDecimal(i,"LAV_");
					Reserve = the_item.GetDecimal(i,"Reserve");
					break;
			}
			// i indexes the same Day packet that the amounts above were read from.
			Packet the_day = the_item.data.GetPacket("Day",i);
			Cashier = new WithAccountLimit(the_day.GetPacket("LimitCashier"));
			Admin = new WithAccountLimit(the_day.GetPacket("LimitAdmin"));
		}
	}
}
