/*
 * Sorts days elapsed since a date into ascending bands drawn as star path icons, with the first
 * band starting at day 0. Only the second threshold is persisted, under the Pending1 key, so the
 * first keeps its default after InitFileGet. FindBand walks the items in ascending order and
 * returns the last one reached before a miss.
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
	public class PendingItem : DataNetIcon
	{	
		public int TheBand;

		public PendingItem(int TheBand, Color TheColor) : base()
		{
			this.TheBand = TheBand;
			this.TheRender = IconRender.Path;
			this.TheColor = TheColor;
			this.ThePath = AutoShape.Star(new RectangleF(0F,0F,32F,32F));
		}
		/// <summary>
		/// Inclusive: with threshold 14, span 14 is a hit and 13 is a miss.
		/// </summary>
		public bool Hit(int TheBand)
		{
			if (TheBand >= this.TheBand)
			{
				return true;
			}
			else
			{
				return false;
			}				
		}
	}
	public class PendingList
	{
		public static int SpanMin = 0;
		public static int SpanMax = 90;
		public static void DropFillSpan(ComboBox c)
		{
			c.Items.Clear();
			for (int i=SpanMin; i<=SpanMax; i++)
			{
				c.Items.Add(i);
			}							
		}

		public static int DefBand0 = 0;
		public static int DefBand1 = 14;

		public static Color DefColor0 = Color.FromArgb(32,255,32);
		public static Color DefColor1 = Color.FromArgb(255,160,32);

		public ArrayList TheList;

		public PendingList()
		{
			this.TheList = new ArrayList();
			this.Defaults();
		}
		public PendingItem this[int i]
		{
			get 
			{
				return (PendingItem) this.TheList[i];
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
			this.TheList.Add(new PendingItem(DefBand0,DefColor0));
			this.TheList.Add(new PendingItem(DefBand1,DefColor1));
		}
		public void Clear()
		{
			this.TheList.Clear();
		}
		public int FindBand(DateTime TheDate)
		{
			int TheSpan = (DateTime.Today - TheDate).Days;
			return this.FindBand(TheSpan);
		}
		public int FindBand(int TheSpan)
		{
			int TheBand = -1;
			int ThisCount = this.TheList.Count;
			// With thresholds 0 and 14, span 0 gives 0, span 13 gives 0 and span 14 gives 1. A
			// negative span from a future date misses the first item and gives -1.
			for (int i=0; i<ThisCount; i++)
			{
				if (!((PendingItem) this.TheList[i]).Hit(TheSpan))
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
			// Defaults sets the first threshold to DefBand0, and nothing below changes it.
			this.Defaults();

			int Band0 = ((PendingItem) this.TheList[0]).TheBand;
			int Band1 = ((PendingItem) this.TheList[1]).TheBand;
			if (Init.Exists("Pending1"))
			{
				// Clamped into Band0 through SpanMax, which is 0 to 90 with defaults; a stored 120
				// becomes 90.
				Band1 = Math.Max(Band0,Math.Min(PendingList.SpanMax,Init.GetInt32("Pending1")));
			}
			((PendingItem) this.TheList[0]).TheBand = Band0;
			((PendingItem) this.TheList[1]).TheBand = Band1;
		}
		public void InitFileSet(InitFile Init)
		{
			// Writes only the second threshold, matching what InitFileGet reads.
			Init.TokenSet("Pending1",((PendingItem) this.TheList[1]).TheBand);
		}
	}
}
