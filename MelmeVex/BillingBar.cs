/*
 * Sorts the number of days since a date into ordered bands and stores the two band thresholds in
 * an init file. Each band is an arrow-shaped path icon with its own colour. BillingList keeps its
 * BillingItem entries in ascending threshold order. FindBand depends on that order, and
 * InitFileGet clamps loaded values to keep it. Defaults leaves exactly two items, which
 * InitFileGet and InitFileSet index directly.
 */
using System;
using System.IO;
using System.Collections;
using System.Drawing;
using DataNetCommon;
using Library;
using System.Windows.Forms;

namespace MelmeVex
{
	public class BillingItem : DataNetIcon
	{	
		public int TheBand;

		public BillingItem(int TheBand, Color TheColor) : base()
		{
			this.TheBand = TheBand;
			this.TheRender = IconRender.Path;
			this.TheColor = TheColor;
			this.ThePath = AutoShape.ArrowRight(new RectangleF(0F,0F,32F,32F));
		}
		/// <summary>
		/// Strict comparison: with threshold 7, a span of 7 is a miss and 8 is a hit.
		/// </summary>
		public bool Hit(int TheBand)
		{
			return (TheBand > this.TheBand);
		}
	}
	public class BillingList
	{
		public static int SpanMin = 0;
		public static int SpanMax = 90;
		public static void DropFillSpan(ComboBox c)
		{
			c.Items.Clear();
			// Bounds are inclusive, so the default range 0 to 90 adds 91 items.
			for (int i=SpanMin; i<=SpanMax; i++)
			{
				c.Items.Add(i);
			}							
		}

		public static int DefBand0 = 7;
		public static int DefBand1 = 30;

		public static Color DefColor0 = Color.FromArgb(255,160,32);
		public static Color DefColor1 = Color.FromArgb(255,32,32);

		public ArrayList TheList;

		public BillingList()
		{
			this.TheList = new ArrayList();
			this.Defaults();
		}
		public BillingItem this[int i]
		{
			get 
			{
				return (BillingItem) this.TheList[i];
			}
		}
		public int Count
		{
			get 
			{
				return this.TheList.Count;
			}
		}
		public void Defaults()
		{
			this.TheList.Clear();
			this.TheList.Add(new BillingItem(DefBand0,DefColor0));
			this.TheList.Add(new BillingItem(DefBand1,DefColor1));
		}
		public void Clear()
		{
			this.TheList.Clear();
		}
		public int FindBand(DateTime TheDate)
		{
			// Today minus the date, so past dates give positive spans. Future dates give negative
			// spans, which miss every band and yield -1.
			int TheSpan = (DateTime.Today - TheDate).Days;
			return this.FindBand(TheSpan);
		}
		public int FindBand(int TheSpan)
		{
			int TheBand = -1;
			int ThisCount = this.TheList.Count;
			// Returns the last index of the leading run of hits. With thresholds 7 and 30, span 10
			// gives 0, span 31 gives 1 and span 7 gives -1.
			for (int i=0; i<ThisCount; i++)
			{
				if (!((BillingItem) this.TheList[i]).Hit(TheSpan))
				{
					break;
				}
				else
				{
					TheBand = i;
				}
			}
			return TheBand;
		}
		public void InitFileGet(InitFile Init)
		{
			// Resets to the two default items first, so the indexes below exist and absent keys
			// keep their default thresholds.
			this.Defaults();

			int Band0 = ((BillingItem) this.TheList[0]).TheBand;
			int Band1 = ((BillingItem) this.TheList[1]).TheBand;
			if (Init.Exists("Billing0"))
			{
				Band0 = Math.Max(BillingList.SpanMin,Math.Min(BillingList.SpanMax,Init.GetInt32("Billing0")));
				// Keeps the second threshold at or above the first; a loaded Billing0 of 40 lifts
				// the default 30 to 40.
				Band1 = Math.Max(Band0,Band1);
			}
			if (Init.Exists("Billing1"))
			{
				// Clamped between the first threshold and SpanMax, so a stored 5 with Band0 at 7
				// becomes 7.
				Band1 = Math.Max(Band0,Math.Min(BillingList.SpanMax,Init.GetInt32("Billing1")));
			}
			((BillingItem) this.TheList[0]).TheBand = Band0;
			((BillingItem) this.TheList[1]).TheBand = Band1;
		}
		/// <summary>
		/// Needs at least two items, as left by Defaults or InitFileGet.
		/// </summary>
		public void InitFileSet(InitFile Init)
		{
			Init.TokenSet("Billing0",((BillingItem) this.TheList[0]).TheBand);
			Init.TokenSet("Billing1",((BillingItem) this.TheList[1]).TheBand);
		}
	}
}
