/*
 * Turns an account's transaction child nodes into a list and derives account figures from it. Make
 * builds the list; Stats, Floor, Total, AutoDate, Lapse and Cancel each walk it front to back and
 * return a Packet of named results. The balance-based methods keep a running total in which debits
 * raise and non-declined credits lower the amount owed on a credit-class account, so list order
 * decides every result. AutoDate, Lapse and Cancel produce values only for credit-class accounts
 * and Floor only for debit-class ones; for any other class they return an empty Packet.
 */
using System;
using System.Collections;
using System.Windows.Forms;

using Library;
using DataNetModule;

namespace MelmeVex
{
	public class StreamTrans
	{
		/// <summary>
		/// Keeps children whose table is named TransItem, in any case, converts each with
		/// ModuleData.FromTable and preserves child order.
		/// </summary>
		static public ArrayList Make( BasicNodeData n_account )
		{
			ArrayList s_trans = new ArrayList();

			foreach( BasicNodeData d in n_account.my_child )
			{
				if( string.Compare( ((Table) d.my_table).MyName, "TransItem", true ) == 0 )
				{
					s_trans.Add( ModuleData.FromTable( d.my_table ));
				}
			}

			return s_trans;
		}

#region Stats

		/// <summary>
		/// Later matches overwrite earlier ones, so LastSponsor describes the last transaction with
		/// a nonempty SponsorNumber; with no match the Packet stays empty.
		/// </summary>
		static public Packet Stats( ArrayList s_trans )
		{
			Packet          stats      = new Packet();
			StatLastSponsor stat_sponsor = null;

			for(int ii = 0, ee = s_trans.Count; ii < ee; ++ii )
			{
				ModuleData d = (ModuleData) s_trans[ii];
	
				if( ((string)d.GetField( "SponsorNumber" )).Length > 0 )
				{
					stat_sponsor = new StatLastSponsor( d );
				}
			}

			if( stat_sponsor != null )
			{
				stats["LastSponsor"] = stat_sponsor.GetPacket();
			}

			return stats;
		}
#endregion

#region Floor

		/// <summary>
		/// Called by DataAccountCache::ChartFinance
		/// </summary>
		static public Packet Floor( DateTime d_open, long c_class, ArrayList s_trans )
		{
			// For a debit account, DateBillTo is the day after the last Day entry in the last
			// automatic statement's DataStatement markup, or the open date if there is none. A
			// statement whose last day is March 31 gives April 1.
			Packet		  floors = new Packet();

			switch( c_class )
			{
				case (long) MyClass.Debit:
					DateTime d_bill_from = d_open.Date;

					//
					// The next billing date will be the debit
					// statement that is closest.
					//
					for(int ii = 0, ee = s_trans.Count; ii < ee; ++ii )
					{
						ModuleData d = (ModuleData) s_trans[ii];

						bool is_auto       = (bool) d.GetFieldAs( "IsAuto", typeof(bool) );
						long auto_action   = (long) d.GetField( "AutoAction" );
						long span_class    = (long) d.GetField( "Class" );

						switch( span_class )
						{
							case (long) MyClass.Debit:
								if( is_auto )
								{
									switch( auto_action )
									{
										case (long) ActionDebit.Statement:
											Packet s_packet = new Packet();

											s_packet.MarkupIn(
												(string) d.GetField( "DataStatement" ), 
												"Packet" );

											// A statement without a Day array leaves the earlier
											// date in place.
											if( s_packet.TestArray( "Day" ) )
											{
												Packet  s_period =
													s_packet.GetPacket( "Day",
														s_packet.SizeArray("Day")-1 );

												DateTime d_day = 
													s_period.GetDateTime("Date");

												d_bill_from = d_day.Date.AddDays(1);
											}
											break;
									} // end switch
								}
								break;
						} // end switch
					} // end for

					floors["DateBillTo"] = d_bill_from;
					break;
			} // end switch

			return floors;
		}
#endregion

#region Total

		/// <summary>
		/// Called by DataAccountCache::ChartBalances
		/// </summary>

		static public Packet Total( long a_class, ArrayList s_trans )
		{
			// For a debit account, debits subtract and credits add; for a credit account the signs
			// flip. Declined credits are skipped, and other account classes stay at zero. Row ii
			// of Date and Balance holds the balance after transaction ii: on a credit account, a
			// 100 debit then a 60 credit give 100 and 40.
			Packet		  totals  = new Packet();
			decimal		  dc_total= 0m;
			int			  scount  = s_trans.Count;

			// Append the total statement count
			// to the statement list.  This is used
			// by the query to set the list column width.

			totals["Count"] = scount;
			for(int ii = 0; ii < scount; ++ii )
			{
				ModuleData d = (ModuleData) s_trans[ii];

				DateTime d_date  = (DateTime) d.GetField( "DateCreated" );
				long     span_class  = (long) d.GetField( "Class" );
				decimal  dc_amount = (decimal) d.GetField( "Net" );

			    // Accumulate the total for the statement
				
				switch( span_class )
				{
				case (long) MyClass.Debit:
					switch( a_class )
					{
					case (long) MyClass.Debit: dc_total -= dc_amount; break;
					case (long) MyClass.Credit:dc_total += dc_amount; break;
					}
					break;

				case (long) MyClass.Credit:
					{
						long   cleared_state = (long) d.GetField( "ClearedState" );

						if( cleared_state != (long) MelmeVex.ClearedState.Declined )
						{
							switch( a_class )
							{
							case (long) MyClass.Debit: dc_total += dc_amount; break;
							case (long) MyClass.Credit:dc_total -= dc_amount; break;
							}
						}
					}
					break;
				} // end switch

				// Append the current totals to the entry list
				// NOTE: We want to be able to add some totals to
				// the list so we have to add by row number.

				totals[ "Date", ii ] = d_date;
				totals[ "Balance", ii ] = dc_total;
			}

			totals["Total"] = dc_total;

			return totals;
		}

#endregion

#region AutoDate

		/// <summary>
		/// Called by DataAccountCache::ChartBalances
		/// </summary>

		static public Packet AutoDate( DateTime d_open, long c_class, ArrayList s_trans )
		{
			// months is indexed by bill mode, turning modes 0 to 3 into 12, 6, 3 and 1 months.
			// Zero ticks in dt_bill means no bill has been found; this both blocks cycle counting
			// and keeps the Bill fields out of the result.
			Packet		  totals  = new Packet();
			int[]		  months  = new int[] { 12, 6, 3, 1 };
			DateTime	  dt_bill = new DateTime( 0 );
			long		  md_bill = 0;
			decimal		  dc_bill = 0;	
			DateTime	  dt_paid = d_open.Date;
			DateTime	  dt_next = dt_paid;

			decimal		  dc_total= 0m;
			int			  scount  = s_trans.Count;

			switch( c_class )
			{
				case (long) MyClass.Credit:
					for(int ii = 0; ii < scount; ++ii )
					{
						ModuleData d = (ModuleData) s_trans[ii];
						
						bool is_auto  = (bool) d.GetFieldAs( "IsAuto", typeof(bool) );
						long action   = (long) d.GetField( "AutoAction" );
						long dr_cr    = (long) d.GetField( "Class" );
						decimal amount= (decimal) d.GetField( "Net" );
						
						switch( dr_cr )
						{
							case (long) MyClass.Debit:
							// Every debit raises the balance owed, whether automatic or not.
							dc_total += amount;
								if( is_auto )
								{
									DateTime pd_from   = ((DateTime)d.GetField( "PeriodDateFrom" )).Date;
									DateTime pd_to     = ((DateTime)d.GetField( "PeriodDateTo" )).Date;

									switch( action )
									{
										case (long) ActionDebit.Invoice:
										case (long) ActionDebit.Reinstate:
											// The last DebitList entry supplies the bill. Without
											// a list, only an Invoice derives one from its own
											// period and amount, while a Reinstate keeps the
											// earlier bill.
											if( !d.IsNull( "DebitList" ) )
											{
												DebitList d_list = 
													new DebitList((string)
														d.GetField( "DebitList" ));

												if( d_list.Count > 0 )
												{
													DebitItem d_item =
														d_list[d_list.Count-1];

													dt_bill = d_item.bill_date;
													md_bill = d_item.bill_mode;
													dc_bill = d_item.bill_amount;
												}
											} 
											else if( action == (long) ActionDebit.Invoice )
											{
												dt_bill = pd_from;
												md_bill = BillingPeriod.GetMode( pd_from, pd_to );
												dc_bill = amount;
											}

											// The billed-to date moves to this period's end
											// whatever the balance.
											dt_next = pd_to;

											// A balance at or below zero means the period is paid,
											// and any surplus buys whole extra cycles: a 250
											// surplus on a 100 three-month bill adds 2 cycles,
											// which puts the date 6 months past dt_next.
											if( dc_total <= 0m )
											{
												dt_paid = dt_next;

												// This can happen when a mandatory free first tranasaction
												// has been generated by the system.  Its bill amount is
												// zero, so it buys no extra cycles

												if( dt_bill.Ticks > 0 && dc_bill != 0m )
												{
													int ds_cycles = 
														(int)(Math.Abs(dc_total) / dc_bill );

													int dt_months = 
														ds_cycles * months[md_bill];

													dt_paid = dt_paid.AddMonths( dt_months );
												}
											}
											break;

										case (long) ActionDebit.Reverse:
										case (long) ActionDebit.Lapse:
											// A reversal or lapse pulls the billed-to date back to
											// that period's start.
											dt_next = pd_from;
											break;

										default:
											continue;
									}
								}
								continue;

							case (long) MyClass.Credit:
								{
									long cleared_state = (long) d.GetField( "ClearedState" );

									// Declined credits change nothing.
									if( cleared_state != (long) MelmeVex.ClearedState.Declined )
									{
										dc_total -= amount;

										if( is_auto )
										{
											switch( action )
											{
												case (long) ActionCredit.Payment:
													// An automatic payment that clears the balance
													// recomputes the paid-to date the same way an
													// invoice does.
													if( dc_total <= 0m )
													{
														dt_paid = dt_next;

														if( dt_bill.Ticks > 0 && dc_bill != 0m )
														{
															int ds_cycles = 
																(int)( Math.Abs( dc_total ) / dc_bill );

															int dt_months = 
																ds_cycles * months[md_bill];

															dt_paid = dt_paid.AddMonths( dt_months );
														}
													}
													break;
											} // end switch
										}
									}
								}
								break;
						} // end switch
					} // end for

					if( dt_bill.Ticks > 0 )
					{
						totals["BillDate"] = dt_bill;
						totals["BillMode"] = md_bill;
						totals["BillAmount"] = dc_bill;
					}
					// DatePaidTo and DateBillTo are always set for a credit account, and both
					// start from the open date.
					totals["DatePaidTo"] = dt_paid;
					totals["DateBillTo"] = dt_next;
					break;
			} //end switch

			return totals;
		}

#endregion

#region Lapse

		/// <summary>
		/// Called by DataAccountCache::ChartBalances
		/// </summary>

		static public Packet Lapse( DateTime d_open, long c_class, ArrayList s_trans )
		{
			// Finds the unpaid stretch and its charges. dt_frm marks where paid coverage ends,
			// dt_to holds the latest billed or rolled-back date, and ls_out with dc_out collect
			// charges posted while the balance is owed. Opening on January 1 with an unpaid 100
			// invoice to February 1 yields January 1 to February 1 and 100; a payment that clears
			// it resets both dates to February 1 and empties the charges.
			Packet		  lapses  = new Packet();
			DateTime	  dt_frm  = d_open.Date;
			DateTime	  dt_to   = dt_frm;
			LedgerList    ls_out  = new LedgerList();
			decimal		  dc_out  = 0m;
			decimal		  dc_total= 0m;
			int			  scount  = s_trans.Count;

			switch( c_class )
			{
				case (long) MyClass.Credit:
					for(int ii = 0; ii < scount; ++ii )
					{
						ModuleData d = (ModuleData) s_trans[ii];

						bool is_auto      = (bool) d.GetFieldAs( "IsAuto", typeof(bool) );
						long action       = (long) d.GetField( "AutoAction" );
						long dr_cr        = (long) d.GetField( "Class" );
						decimal amount    = (decimal) d.GetField( "Net" );
						string ledger     = (string) d.GetField( "Ledger" );

						switch( dr_cr )
						{
							case (long) MyClass.Debit:
							dc_total += amount;
								if( is_auto )
								{
									DateTime pd_from = ((DateTime)d.GetField( "PeriodDateFrom" )).Date;
									DateTime pd_to   = ((DateTime)d.GetField( "PeriodDateTo" )).Date;

									switch( action )
									{
										case (long) ActionDebit.Invoice:
										case (long) ActionDebit.Reinstate:
											dt_to = pd_to;

											if( dc_total > 0 )
											{
												ls_out.Merge( ledger );
												dc_out += amount;
											}
											else
											{
												// A covered invoice moves the start of the unpaid
												// stretch to its period end.
												dt_frm = dt_to;
											}
											break;

										case (long) ActionDebit.Fee:
											// Fees count as outstanding only while the balance is
											// owed, and they never move the dates.
											if( dc_total > 0 )
											{
												ls_out.Merge( ledger );
												dc_out += amount;
											}
											break;

										case (long) ActionDebit.Reverse:
										// Reversals and lapses count as outstanding whatever the
										// balance.
										case (long) ActionDebit.Lapse:
											dt_to = pd_from;
											ls_out.Merge( ledger );
											dc_out += amount;
											break;

										default:
											continue;
									}
								}
								continue;
							
							case (long) MyClass.Credit:
								{
									long cleared_state = (long) d.GetField( "ClearedState" );

									if( cleared_state != (long) MelmeVex.ClearedState.Declined )
									{
										dc_total -= amount;

										if( is_auto )
										{
											switch( action )
											{
												case (long) ActionCredit.Payment:
													// A payment that clears the balance drops all
													// outstanding charges.
													if( dc_total <= 0m )
													{
														dt_frm = dt_to;
														ls_out.Clear();
														dc_out = 0m;
													}
													break;
											} // end switch
										}
									}
								}
								break;
						} // end switch
					} // end for

					lapses["LapseDateFrom"] = dt_frm;
					lapses["LapseDateTo"]   = dt_to;
					lapses["LapseLedger"]   = ls_out.MarkupOut();
					lapses["LapseAmount"]   = dc_out;
				break;
			} // end switch

			return lapses;
		}

#endregion

#region Cancel

		/// <summary>
		/// Called by DataAccountCache::ChartBalances
		/// </summary>

		static public Packet Cancel( DateTime d_open, long c_class, ArrayList s_trans )
		{
			// Splits charges into those covered by payments and those still open. ls_can_cur
			// gathers debits since the balance last reached zero. Whenever an invoice, reinstate,
			// fee or automatic payment leaves the balance at or below zero, that group moves into
			// the cancel set. Automatic payments and refunds go to the paid set, and the group
			// left after the loop becomes the reverse set.
			Packet		  cancels = new Packet();
			LedgerList    ls_rev  = new LedgerList();
			LedgerList    ls_can  = new LedgerList();
			LedgerList    ls_pai  = new LedgerList();
			decimal		  dc_rev  = 0m;
			decimal		  dc_can  = 0m;
			decimal		  dc_pai  = 0m;
			DateTime	  dt_rev_frm  = d_open.Date;
			DateTime	  dt_can_frm  = d_open.Date;
			LedgerList    ls_can_cur  = new LedgerList();
			decimal		  dc_can_cur  = new decimal(0);
			DateTime	  dt_can_to  = d_open.Date;
			DateTime	  dt_rev_to  = d_open.Date;

			decimal		  dc_total= 0m;
			int			  scount  = s_trans.Count;

			switch( c_class )
			{
				case (long) MyClass.Credit:
					for(int ii = 0; ii < scount; ++ii )
					{
						ModuleData d = (ModuleData) s_trans[ii];

						bool is_auto      = (bool) d.GetFieldAs( "IsAuto", typeof(bool) );
						long action       = (long) d.GetField( "AutoAction" );
						long dr_cr        = (long) d.GetField( "Class" );
						decimal amount    = (decimal) d.GetField( "Net" );
						string ledger     = (string) d.GetField( "Ledger" );

						switch( dr_cr )
						{
							case (long) MyClass.Debit:
							dc_total += amount;
								if( is_auto )
								{
									DateTime pd_from = ((DateTime)d.GetField( "PeriodDateFrom" )).Date;
									DateTime pd_to   = ((DateTime)d.GetField( "PeriodDateTo" )).Date;

									switch( action )
									{
										case (long) ActionDebit.Invoice:
										case (long) ActionDebit.Reinstate:
											ls_can_cur.Merge( ledger );
											dc_can_cur += amount;
											dt_can_to = pd_to;

											if( dc_total <= 0 )
											{
												ls_can.Merge( ls_can_cur);
												dc_can += dc_can_cur;
												// Only invoices, reinstates and payments move the
												// reverse start; a fee that clears the balance does
												// not.
												dt_rev_frm = dt_can_to;

												ls_can_cur.Clear();
												dc_can_cur = 0m;
											}
											break;

										case (long) ActionDebit.Fee:
											ls_can_cur.Merge( ledger );
											dc_can_cur += amount;

											if( dc_total <= 0 )
											{
												ls_can.Merge( ls_can_cur );
												dc_can += dc_can_cur;

												ls_can_cur.Clear();
												dc_can_cur = 0m;
											}
											break;

										case (long) ActionDebit.Reverse:
										case (long) ActionDebit.Lapse:
											ls_can_cur.Merge( ledger );
											dc_can_cur += amount;
											// A reversal or lapse ends the group's range at its
											// period start.
											dt_can_to = pd_from;
											break;

										default:
											continue;
									}
								}
								continue;

							case (long) MyClass.Credit:
								{
									long cleared_state = (long) d.GetField( "ClearedState" );

									if( cleared_state != (long) MelmeVex.ClearedState.Declined )
									{
										dc_total -= amount;

										if( is_auto )
										{
											switch( action )
											{
												case (long) ActionCredit.Payment:
													ls_pai.Merge( ledger );
													dc_pai += amount;

													if( dc_total <= 0m )
													{
														ls_can.Merge( ls_can_cur );
														dc_can += dc_can_cur;

														dt_rev_frm = dt_can_to;

														ls_can_cur.Clear();
														dc_can_cur = 0m;
													}
													break;

												// Refunds count as paid but never close a group,
												// though they still lower the balance.
												case (long) ActionCredit.Refund:
													ls_pai.Merge( ledger );
													dc_pai += amount;
													break;
											} // end switch
										}
									}
								}
								break;
						} // end switch
					} // end for

					// ls_rev and dc_rev start empty, so they end up equal to the uncovered group.
					ls_rev.Merge( ls_can_cur );
					dc_rev += dc_can_cur;
					dt_rev_to = dt_can_to;

					cancels["LedgerReverse"]	= ls_rev.MarkupOut();
					cancels["LedgerCancel"]		= ls_can.MarkupOut();
					cancels["LedgerPaid"]		= ls_pai.MarkupOut();
					
					cancels["TotalReverse"]		= dc_rev;
					cancels["TotalCancel"]		= dc_can;
					cancels["TotalPaid"]		= dc_pai;
					
					cancels["ReverseDateFrom"]	= dt_rev_frm;
					cancels["ReverseDateTo"]	= dt_rev_to;
					// CancelDateFrom stays the open date, and CancelDateTo reuses the reverse
					// start, so the two ranges meet.
					cancels["CancelDateFrom"]	= dt_can_frm;
					cancels["CancelDateTo"]		= dt_rev_frm;
				break;
			} // end switch

			return cancels;
		}
#endregion

	} // end StreamTrans
}
