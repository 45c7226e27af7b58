using System;
using System.Globalization;
using System.Collections;
using System.Text;
using LibPacket = Library.Packet;
using LibTableBasic = Library.TableBasic;
using LibBasicNodeData = Library.BasicNodeData;
using LibTemplate = Library.Template;
using LibTextForm = Library.TextForm;
using ModuleData = DataNetModule.ModuleData;

namespace MelmeVex
{
	/// <summary> A rebate handler. </summary>
	public class TableRebate
	{
		/// <summary> Tables to packet translation. </summary>
		/// <param name="p"> The packet to save to. </param>
		/// <param name="t"> The table to load from. </param>
		public static void Pull(
			LibPacket           p,
			LibTableBasic   t
			)
		{
			// Wraps the table as ModuleData so both overloads share one field mapping.
			TableRebate.Pull(p,ModuleData.FromTable(t));
		}

		/// <summary> Tables to packet translation. </summary>
		/// <param name="p"> The packet to save to. </param>
		/// <param name="t"> The table to load from. </param>
		public static void Pull(
			LibPacket          p,
			ModuleData t
			)
		{
			p["RebateIdentity"] = (long)t.GetField("RebateIdentity");
			p["RebateNumber"] = (string)t.GetField("RebateNumber");
			// The flag is read through GetFieldAs so the packet always holds a plain true or false
			// under RebateIsAuto.
			if ((bool)t.GetFieldAs("IsAuto",typeof(bool)))
			{
				p["RebateIsAuto"] = true;
			}
			else
			{
				p["RebateIsAuto"] = false;
			}
			p["RebateType"] = (String)t.GetField("Type");
			p["RebateName"] = (String)t.GetField("Name");
			p["DateRebate"] = (DateTime)t.GetField("DateRebate");
			p["RebateLedger"] = (String)t.GetField("Ledger");
			p["RebateAmount"] = (decimal)t.GetField("Amount");
			p["RebateDateOpened"] = (DateTime)t.GetField("DateOpened");
			// DateClosed is copied only for closed rebates; readers must check RebateIsClosed
			// before asking for RebateDateClosed.
			if ((bool)t.GetFieldAs("IsClosed",typeof(bool)))
			{
				p["RebateIsClosed"] = true;
				p["RebateDateClosed"] = (DateTime)t.GetField("DateClosed");
			}
			else
			{
				p["RebateIsClosed"] = false;
			}

			p["RebateNotification"] = (String)t.GetField("Notification");
		}

		/// <summary> Tables to packet translation. </summary>
		/// <param name="p"> The packet to save to. </param>
		/// <param name="t"> The table to load from. </param>
		public static void PullCanvas(
			LibPacket           p,
			LibTableBasic   t
			)
		{
			TableRebate.PullCanvas(p,ModuleData.FromTable(t));
		}

		/// <summary> Tables to packet translation. </summary>
		/// <param name="p"> The packet to save to. </param>
		/// <param name="t"> The table to load from. </param>
		public static void PullCanvas(
			LibPacket          p,
			ModuleData t
			)
		{
			string canvas = (String)t.GetField("TheCanvas");
			// An empty canvas string leaves TheCanvas unset; a non-empty one must be valid Base64
			// or FromBase64String throws.
			if(canvas.Length > 0)
			{
				p["TheCanvas"] = Convert.FromBase64String(canvas);
			}
		}

		/// <summary> Convert to template. </summary>
		/// <param name="layout"> The layout to update. </param>
		/// <param name="p"> The packet to convert from. </param>
		public static void ToTemplate(
			LibTemplate      layout,
			LibPacket         p,
			string            currency
			)
		{
			layout.SubToken("$RebateNumber",p.GetString("RebateNumber"));
			layout.SubToken("$RebateType",p.GetString("RebateType"));
			layout.SubToken("$RebateName",p.GetString("RebateName"));
			layout.SubToken(
				"$DateRebate",
				p.GetDateTime("DateRebate").ToString("d"));

			// The amount is not converted; the chosen currency only controls the code, the name
			// and the number format shown.
			string code = currency;
			string name = LibTextForm.GetCurrencyName(code);
			layout.SubToken("$RebateAmountCode",code);
			layout.SubToken("$RebateAmountName",name);
			NumberFormatInfo money = LibTextForm.GetCurrencyInfo(code);
			decimal cash = p.GetDecimal("RebateAmount");
			layout.SubToken(
				"$RebateAmount",
				LibTextForm.SetDollar(cash,2,money));
			layout.SubToken(
				"$RebateDateOpened",
				p.GetDateTime("RebateDateOpened").ToString("d"));
			// The closed tokens are substituted only for closed rebates, so an open rebate's
			// template keeps its $RebateIsClosed and $RebateDateClosed text untouched.
			if(p.GetBoolean("RebateIsClosed"))
			{
				layout.SubToken("$RebateIsClosed");
				layout.SubToken(
					"$RebateDateClosed",
					p.GetDateTime("RebateDateClosed").ToString("d"));
			}
		}

		/// <summary> Convert to hash table. </summary>
		/// <param name="h"> The table to update. </param>
		/// <param name="p"> The packet to convert from. </param>
		public static void ToHash(
			SortedList      h,
			LibPacket        p,
			string           currency
			)
		{
			h["$RebateNumber"] = p.GetString("RebateNumber");
			h["$RebateType"] = p.GetString("RebateType");
			h["$RebateName"] = p.GetString("RebateName");
			h["$DateRebate"] = p.GetDateTime("DateRebate").ToString("d");

			string code = currency;
			string name = LibTextForm.GetCurrencyName(code);
			h["$RebateAmountCode"] = code;
			h["$RebateAmountName"] = name;
			NumberFormatInfo money = LibTextForm.GetCurrencyInfo(code);
			decimal cash = p.GetDecimal("RebateAmount");
			// Same two-decimal formatting as the template path, so both outputs show the same
			// amount text.
			h["$RebateAmount"] = LibTextForm.SetDollar(cash,2,money);
			h["$RebateDateOpened"] = p.GetDateTime("RebateDateOpened").ToString("d");
			// Open rebates add no closed keys at all; a consumer must treat a missing
			// $RebateIsClosed as not closed.
			if (p.GetBoolean("RebateIsClosed"))
			{
				// The empty string acts as a marker that the rebate is closed.
				h["$RebateIsClosed"] = string.Empty;
				h["$RebateDateClosed"] = p.GetDateTime("RebateDateClosed").ToString("d");
			}
		}
	} // End of class.
} // End of namespace.
