/*
 * Converts whole numbers, flags and dates to and from little-endian bytes, either in a FileStream
 * at its current position or in a byte array at a position passed by ref that moves past each
 * value. The numeric writers all go through Put, which stores the low bytes of a long; Write fills
 * a small buffer with Put and then writes it, and Read rebuilds a value lowest byte first. A
 * reader must use the same sizes in the same order as the writer.
 */
using System;
using System.IO;

namespace Library
{
	/// <summary>
	/// Whole numbers, flags and dates as little-endian bytes, written to and read from a file
	/// or a byte array at a running position. A date is its ticks as 8 bytes.
	/// </summary>
	public class ByteStream
	{
		public static void PutByte(FileStream f, byte value)
		{
			Write(f, value, 1);
		}

		public static void PutBoolean(FileStream f, bool value)
		{
			Write(f, value ? 1 : 0, 1);
		}

		public static void PutInt16(FileStream f, short value)
		{
			Write(f, value, 2);
		}

		public static void PutInt32(FileStream f, int value)
		{
			Write(f, value, 4);
		}

		public static void PutDateTime(FileStream f, DateTime value)
		{
			Write(f, value.Ticks, 8);
		}

		public static byte GetByte(FileStream f)
		{
			return (byte)Read(f, 1);
		}

		public static bool GetBoolean(FileStream f)
		{
			return Read(f, 1) != 0;
		}

		public static short GetInt16(FileStream f)
		{
			// The cast keeps the low 16 bits, so bytes FF FF read back as -1, which is how
			// PutInt16 wrote a negative short.
			return (short)Read(f, 2);
		}

		public static int GetInt32(FileStream f)
		{
			return (int)Read(f, 4);
		}

		public static DateTime GetDateTime(FileStream f)
		{
			// Only the ticks are stored, so a date read back has kind Unspecified.
			return new DateTime(Read(f, 8));
		}

		public static void PutBoolean(byte[] data, ref int pos, bool value)
		{
			Put(data, ref pos, value ? 1 : 0, 1);
		}

		public static void PutInt32(byte[] data, ref int pos, int value)
		{
			Put(data, ref pos, value, 4);
		}

		public static void PutInt64(byte[] data, ref int pos, long value)
		{
			Put(data, ref pos, value, 8);
		}

		public static void PutDateTime(byte[] data, ref int pos, DateTime value)
		{
			Put(data, ref pos, value.Ticks, 8);
		}

		/// <summary>
		/// Copies the first size bytes of file into data.
		/// </summary>
		public static void PutFile(byte[] data, ref int pos, int size, byte[] file)
		{
			Buffer.BlockCopy(file, 0, data, pos, size);
			pos += size;
		}

		private static void Put(byte[] data, ref int pos, long value, int size)
		{
			for (int i = 0; i < size; i++)
			{
				// Byte i takes bits 8i to 8i+7: 0x1234 with size 2 gives 0x34, then 0x12.
				data[pos++] = (byte)(value >> (8 * i));
			}
		}

		private static void Write(FileStream f, long value, int size)
		{
			byte[] b = new byte[size];
			int pos = 0;
			Put(b, ref pos, value, size);
			f.Write(b, 0, size);
		}

		private static long Read(FileStream f, int size)
		{
			long value = 0;
			for (int i = 0; i < size; i++)
			{
				int b = f.ReadByte();
				// ReadByte gives -1 at the end of the stream, so a cut-off file throws here.
				if (b < 0) throw new EndOfStreamException("Unexpected end of file \"" + f.Name + "\"");
				// The byte is widened to long before the shift, so an 8-byte date can fill bits
				// above 31.
				value |= (long)b << (8 * i);
			}
			return value;
		}
	}
}
