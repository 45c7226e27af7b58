/*
 * Sorts the days elapsed since a date into ascending bands, shown as rounded-rectangle path icons.
 * The two thresholds are stored under LoanPay keys in an init file. LoanPayList holds its items in
 * ascending order, and FindBand returns the last index of the leading run of hits. InitFileGet
 * clamps loaded values so the order survives. Defaults must leave two items before InitFileGet or
 * InitFileSet index them.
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
	public class LoanPayItem : DataNetIcon
	{	
		public int TheBand;

		public LoanPayItem(int TheBand, Color TheColor) : base()
		{
			this.TheBand = TheBand;
			this.TheRender = IconRender.Path;
			this.TheColor = TheColor;
			this.ThePath = AutoShape.RectangleRounded(new RectangleF(0F,0F,32F,32F),6);
		}
		public bool Hit(int TheBand)
		{
			// Strict: a span equal to the threshold is not a hit.
			return (TheBand > this.TheBand);
		}
	}
	public class LoanPayList
	{
		public static int SpanMin = 0;
		public static int SpanMax = 90;
		public static void DropFillSpan(ComboBox c)
		{
			c.Items.Clear();
			// Adds every whole day from SpanMin to SpanMax inclusive, 91 items by default.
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

		public LoanPayList()
		{
			this.TheList = new ArrayList();
			this.Defaults();
		}
		public LoanPayItem this[int i]
		{
			get 
			{
				return (LoanPayItem) this.TheList[i];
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
			this.TheList.Add(new LoanPayItem(DefBand0,DefColor0));
			this.TheList.Add(new LoanPayItem(DefBand1,DefColor1));
		}
		public void Clear()
		{
			this.TheList.Clear();
		}
		public int FindBand(DateTime TheDate)
		{
			// Past dates give positive spans; a date later than today gives a negative span and
			// band -1.
			int TheSpan = (DateTime.Today - TheDate).Days;
			return this.FindBand(TheSpan);
		}
		public int FindBand(int TheSpan)
		{
			int TheBand = -1;
			int ThisCount = this.TheList.Count;
			// With thresholds 7 and 30, span 3 gives -1, span 20 gives 0 and span 45 gives 1. A
			// miss ends the scan, so later items are never tested.
			for (int i=0; i<ThisCount; i++)
			{
				if (!((LoanPayItem) this.TheList[i]).Hit(TheSpan))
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
			// Starts from the defaults, so keys absent from the file keep 7 and 30.
			this.Defaults();

			int Band0 = ((LoanPayItem) this.TheList[0]).TheBand;
			int Band1 = ((LoanPayItem) this.TheList[1]).TheBand;
			if (Init.Exists("LoanPay0"))
			{
				Band0 = Math.Max(LoanPayList.SpanMin,Math.Min(LoanPayList.SpanMax,Init.GetInt32("LoanPay0")));
				// Raises the second threshold if the new first one passed it, keeping ascending
				// order.
				Band1 = Math.Max(Band0,Band1);
			}
			if (Init.Exists("LoanPay1"))
			{
				// The lower bound here is the first threshold, not SpanMin.
				Band1 = Math.Max(Band0,Math.Min(LoanPayList.SpanMax,Init.GetInt32("LoanPay1")));
			}
			((LoanPayItem) this.TheList[0]).TheBand = Band0;
			((LoanPayItem) this.TheList[1]).TheBand = Band1;
		}
		public void InitFileSet(InitFile Init)
		{
			Init.TokenSet("LoanPay0",((LoanPayItem) this.TheList[0]).TheBand);
			Init.TokenSet("LoanPay1",((LoanPayItem) this.TheList[1]).TheBand);
		}
	}
}
