using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Security.Cryptography;

namespace Library
{
	/// <summary>
	/// Facts about a bitmap's pixels: the pixels themselves, checksums of them, and whether
	/// some are transparent or all are black and white.
	/// </summary>
	public class Imaging
	{
		/// <summary>
		/// The pixels as 32-bit ARGB values, row by row from the top left.
		/// </summary>
		public static int[] GetPixels(Bitmap b)
		{
			int[] pixels = new int[b.Width * b.Height];
			BitmapData d = b.LockBits(new Rectangle(0, 0, b.Width, b.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			for (int y = 0; y < b.Height; y++)
			{
				Marshal.Copy(new IntPtr(d.Scan0.ToInt64() + (long)y * d.Stride), pixels, y * b.Width, b.Width);
			}
			b.UnlockBits(d);
			return pixels;
		}

		/// <summary>
		/// Whether some pixel is fully transparent, so that drawing the bitmap needs a mask.
		/// </summary>
		public static bool HasMask(Bitmap b)
		{
			foreach (int p in GetPixels(b))
			{
				if (((p >> 24) & 0xFF) == 0) return true;
			}
			return false;
		}

		/// <summary>
		/// Whether every pixel is black or white, whatever its alpha.
		/// </summary>
		public static bool IsMonochrome(Bitmap b)
		{
			foreach (int p in GetPixels(b))
			{
				int rgb = p & 0xFFFFFF;
				if (rgb != 0 && rgb != 0xFFFFFF) return false;
			}
			return true;
		}

		/// <summary>
		/// The CRC32 of the bitmap's width, height and pixels.
		/// </summary>
		public static long CRC32(Bitmap b)
		{
			byte[] data = Bytes(b);
			CRC32 crc = new CRC32();
			crc.Start();
			crc.DoData(data, data.Length);
			crc.Stop();
			return crc.CRC;
		}

		/// <summary>
		/// The MD5 hash of the bitmap's width, height and pixels.
		/// </summary>
		public static byte[] MD5Hash(Bitmap b)
		{
			return new MD5CryptoServiceProvider().ComputeHash(Bytes(b));
		}

		private static byte[] Bytes(Bitmap b)
		{
			int[] pixels = GetPixels(b);
			byte[] data = new byte[8 + pixels.Length * 4];
			int pos = 0;
			ByteStream.PutInt32(data, ref pos, b.Width);
			ByteStream.PutInt32(data, ref pos, b.Height);
			Buffer.BlockCopy(pixels, 0, data, pos, pixels.Length * 4);
			return data;
		}
	}
}
