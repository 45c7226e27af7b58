// Stand-in for the product's update server, used for running and testing NETUpdate here.
// The LZW coding that NETUpdate expects for package files.
using System;
using System.Collections.Generic;
using System.IO;

namespace UpdateServer
{
	// LZW with fixed 16-bit codes: Int32 length (little-endian), then the codes as UInt16 (little-endian).
	public static class Lzw
	{
		public static byte[] Compress(byte[] bytes)
		{
			MemoryStream stream = new MemoryStream();
			BinaryWriter writer = new BinaryWriter(stream);
			writer.Write(bytes.Length);
			if (bytes.Length > 0)
			{
				// A string w + c is found by the pair (code of w, c).
				Dictionary<int, int> codes = new Dictionary<int, int>();
				int next = 256;
				int w = bytes[0];
				for (int i = 1; i < bytes.Length; i++)
				{
					int c = bytes[i];
					int pair = (w << 8) | c;
					int code;
					if (codes.TryGetValue(pair, out code))
					{
						w = code;
						continue;
					}
					writer.Write((ushort)w);
					if (next < 65536)
					{
						codes[pair] = next;
						next++;
					}
					w = c;
				}
				writer.Write((ushort)w);
			}
			writer.Flush();
			return stream.ToArray();
		}
	}
}
