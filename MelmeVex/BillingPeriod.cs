/*
 * Computes billing period end dates and tracks check payments that are still being held.
 * BillingPeriod turns a period mode (0 one year, 1 six months, 2 three months, 3 one month) into a
 * later date, and turns two dates back into a mode. CheckReserveList adds an item for each
 * automatic check payment and drops one when a returned-check fee names it. GetReserve then sums
 * the items still inside the hold window.
 */
using System;
using System.Collections;
using System.Text;

using Library;

namespace MelmeVex
{
	public class BillingPeriod
	{
#region PeriodDateTo

		/// <summary>
		/// Adds the mode's span and carries month overflow into the year; any other mode leaves the
		/// date unchanged. The day is clamped to the target month, so January 31 with mode 3 gives
		/// February 28 in a non-leap year.
		/// </summary>
		public static DateTime PeriodDateTo( int year, int month, int day, long mode )
		{
			switch( mode )
			{
				// one-year
				case 0:
					year++;
					break;

				// six-months
				case 1:
					month += 6;
					if( month > 12 )
					{
						month -= 12;
						year++;
					}
					break;
				// three-months
				case 2:
					month += 3;
					if( month > 12 )
					{
						month -= 12;
						year++;
					}
					break;
				// one-month
				case 3:
					month++;
					if( month > 12 )
					{
						month -= 12;
						year++;
					}
					break;
			}

			return new DateTime( year, month, Math.Min( day, 
				DateTime.DaysInMonth( year, month ) ) );
		}
#endregion

#region GetMode

		/// <summary>
		/// Compares whole calendar months and ignores days and direction: 6, 3 and 1 give modes 1,
		/// 2 and 3, and any other count, 12 included, gives 0.
		/// </summary>
		public static int GetMode( DateTime period_from, DateTime period_to )
		{
			int mode = 0;
			int months = Math.Abs(period_to.Year*12 + period_to.Month -
				(period_from.Year*12 + period_from.Month));

			switch( months )
			{
				case 6: mode = 1; break;
				case 3: mode = 2; break;
				case 1: mode = 3; break;
			}

			return mode;
		}
#endregion
	}

	public class CheckReserveItem
	{
		public DateTime Date;
		public string Number;
		public decimal Amount;

		public CheckReserveItem()
		{
			Date = new DateTime(0);
			Number = String.Empty;
			Amount = 0;
		}

		public CheckReserveItem( DateTime Date, string Number, decimal Amount )
		{
			this.Date = Date;
			this.Number = Number;
			this.Amount = Amount;
		}
	}

	public class CheckReserveList
	{
		public ArrayList List;

		public CheckReserveList()
		{
			List = new ArrayList();
		}

		public void Clear()
		{
			List.Clear();
		}

		/// <summary>
		/// Passes each Day entry's Transactions to the other Add, dated at midnight of that day.
		/// </summary>
		public void Add( Packet d_floor )
		{
			int size = d_floor.SizeArray( "Day" );

			for( int ii = 0; ii < size; ++ii )
			{
				Packet d_day = d_floor.GetPacket( "Day", ii );
				
				DateTime date = d_day.GetDateTime( "Date" ).Date;

				if( d_day.TestArray( "Transactions" ) )
				{
					ArrayList t = d_day.PullArrayList( "Transactions" );

					Add( date, t );
				}
			}
		}

		public void Add( DateTime date, ArrayList t )
		{
			for( int ii = 0; ii < t.Count; ++ii )
			{
				Packet d = (Packet)t[ii];

				bool IsAuto = d.GetBoolean( "IsAuto" );

				long AutoAction = d.GetInt64( "AutoAction" );

				long Class = d.GetInt64( "Class" );
	
				if( Class == (long)MyClass.Debit )
				{
					// Remove any return checks for this client

					if( IsAuto && AutoAction == (long)ActionDebit.Fee )
					{
						string FeeType = d.GetString("FeeType");

						if( String.Compare( FeeType, "RetCheck", true ) == 0 )
						{
							// remove any reserved checks automatically.
							// its possible that the reserved check has been redeemed 
							// from where we currently are floored

							string FeeReference = d.GetString("FeeReference");

							int size = List.Count;

							// Scans newest first and removes only the first case-insensitive
							// match; with no match the list is unchanged.
							for( int jj = size; jj > 0; --jj )
							{
								int mm = jj-1;
		
								CheckReserveItem item = (CheckReserveItem)List[mm];

								if( String.Compare( FeeReference, item.Number, true ) == 0 )
								{
									List.RemoveAt(mm);
									break;
								}
							}
						}
					}
				}

				if( Class == (long)MyClass.Credit )
				{
					if( IsAuto && AutoAction == (long) ActionCredit.Payment )
					{
						// add any credit check payments

						long Method = d.GetInt64( "Method" );

						// Only automatic check payments are reserved.
						if( Method == (long)PaymentMethod.Check )
						{
							string TransNumber = d.GetString( "TransNumber" );

							decimal Amount = d.GetDecimal( "Amount" );

							List.Add( 
								new CheckReserveItem( 
									date,
									TransNumber,
									Amount ) );
						}
					}
				}
			}
		}

		/// <summary>
		/// Counts items younger than funds.days whole days: with 5, a check from the 1st counts on
		/// the 4th but not on the 6th.
		/// </summary>
		public decimal GetReserve( DataNetCommon.PayCheck pay_check, DateTime date )
		{
			decimal reserve = 0;

			for( int ii = 0; ii < List.Count; ++ii )
			{
				CheckReserveItem item = (CheckReserveItem)List[ii];

				int days = (date.Date - item.Date.Date).Days;

				if( days < pay_check.funds.days )
				{
					reserve += item.Amount;
				}
			}

			return reserve;
		}
	}

}
