using System;
using System.Collections;
using System.IO;

namespace Library
{
	/// <summary>
	/// LZW-compressed bytes: the length of the original as a little-endian Int32, then one
	/// little-endian UInt16 code per string; codes 0 to 255 are the bytes themselves and each
	/// further code adds one byte to a string seen before, up to 65536 codes.
	/// </summary>
	public class CompLZW
	{
		/// <summary>
		/// Expands compressed bytes back to the original.
		/// </summary>
		public static byte[] CompOut(byte[] data)
		{
			int length = BitConverter.ToInt32(data, 0);
			MemoryStream result = new MemoryStream(length);
			ArrayList dict = new ArrayList();
			for (int i = 0; i < 256; i++)
			{
				dict.Add(new byte[] { (byte)i });
			}
			byte[] prev = null;
			for (int pos = 4; pos + 1 < data.Length; pos += 2)
			{
				int code = data[pos] | (data[pos + 1] << 8);
				byte[] entry;
				if (code < dict.Count)
				{
					entry = (byte[])dict[code];
				}
				else if (code == dict.Count && prev != null)
				{
					entry = Join(prev, prev[0]);
				}
				else
				{
					throw new Exception("Invalid compressed data");
				}
				result.Write(entry, 0, entry.Length);
				if (prev != null && dict.Count < 65536)
				{
					dict.Add(Join(prev, entry[0]));
				}
				prev = entry;
			}
			if (result.Length != length)
			{
				throw new Exception("Invalid compressed data");
			}
			return result.ToArray();
		}

		private static byte[] Join(byte[] head, byte tail)
		{
			byte[] b = new byte[head.Length + 1];
			Buffer.BlockCopy(head, 0, b, 0, head.Length);
			b[head.Length] = tail;
			return b;
		}
	}
}
