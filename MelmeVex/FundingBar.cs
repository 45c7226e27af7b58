/*
 * Sorts the number of days remaining until a date into bands and stores the two thresholds in an
 * init file. Each band is a Cancel-shape path icon with a colour. Unlike the other bars,
 * FundingList keeps its thresholds in descending order, first 120 then 60. FindBand scans from the
 * end, so the smallest threshold that still covers the span wins. InitFileGet clamps loaded values
 * to keep the descending order.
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
	public class FundingItem : DataNetIcon
	{	
		public int TheBand;

		public FundingItem(int TheBand, Color TheColor) : base()
		{
			this.TheBand = TheBand;
			this.TheRender = IconRender.Path;
			this.TheColor = TheColor;
			this.ThePath = AutoShape.Cancel(new RectangleF(0F,0F,32F,32F));
		}
		/// <summary>
		/// Inclusive: with threshold 60, a span of 60 hits and 61 misses.
		/// </summary>
		public bool Hit(int TheBand)
		{
			if (TheBand <= this.TheBand)
			{
				return true;
			}
			else
			{
				return false;
			}				
		}
	}
	public class FundingList
	{
		public static int SpanMin = 0;
		public static int SpanMax = 120;
		public static void DropFillSpan(ComboBox c)
		{
			c.Items.Clear();
			for (int i=SpanMin; i<=SpanMax; i++)
			{
				c.Items.Add(i);
			}							
		}

		public static int DefBand0 = 120;
		public static int DefBand1 = 60;

		public static Color DefColor0 = Color.FromArgb(255,160,32);
		public static Color DefColor1 = Color.FromArgb(255,32,32);

		public ArrayList TheList;

		public FundingList()
		{
			this.TheList = new ArrayList();
			this.Defaults();
		}
		public FundingItem this[int i]
		{
			get 
			{
				return (FundingItem) this.TheList[i];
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
			this.TheList.Add(new FundingItem(DefBand0,DefColor0));
			this.TheList.Add(new FundingItem(DefBand1,DefColor1));
		}
		public void Clear()
		{
			this.TheList.Clear();
		}
		public int FindBand(DateTime TheDate)
		{
			// Date minus today, so a future date gives a positive count of days left. Past dates
			// give negative spans, which hit every band.
			int TheSpan = (TheDate - DateTime.Today).Days;
			return this.FindBand(TheSpan);
		}

		public int FindBand(int TheSpan)
		{
			int TheBand = -1;
			int ThisCount = this.TheList.Count;
			// Scans last to first and stops at the first hit. With thresholds 120 and 60, span 30
			// gives 1, span 90 gives 0 and span 150 gives -1.
			for (int i=ThisCount; i>0; i--)
			{
				int j = i - 1;
				if (((FundingItem) this.TheList[j]).Hit(TheSpan))
				{
					TheBand = j;
					break;
				}
			}
			return TheBand;
		}

		public void InitFileGet(InitFile Init)
		{
			this.Defaults();

			int Band0 = ((FundingItem) this.TheList[0]).TheBand;
			int Band1 = ((FundingItem) this.TheList[1]).TheBand;
			if (Init.Exists("Funding0"))
			{
				Band0 = Math.Max(FundingList.SpanMin,Math.Min(FundingList.SpanMax,Init.GetInt32("Funding0")));
				// Keeps the second threshold at or below the first; a Funding0 of 40 lowers the
				// default 60 to 40.
				Band1 = Math.Min(Band0,Band1);
			}
			if (Init.Exists("Funding1"))
			{
				// Clamped between SpanMin and the first threshold, so a stored 200 with Band0 at
				// 120 becomes 120.
				Band1 = Math.Max(FundingList.SpanMin,Math.Min(Band0,Init.GetInt32("Funding1")));
			}
			((FundingItem) this.TheList[0]).TheBand = Band0;
			((FundingItem) this.TheList[1]).TheBand = Band1;
		}
		public void InitFileSet(InitFile Init)
		{
			Init.TokenSet("Funding0",((FundingItem) this.TheList[0]).TheBand);
			Init.TokenSet("Funding1",((FundingItem) this.TheList[1]).TheBand);
		}
	}
}
