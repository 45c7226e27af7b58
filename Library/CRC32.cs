namespace Library
{
	/// <summary>
	/// The CRC-32 of IEEE 802.3 (as in zip), fed in blocks between Start and Stop.
	/// </summary>
	public class CRC32
	{
		private static uint[] table;
		private uint crc;

		public long CRC
		{
			get { return crc; }
		}

		public void Start()
		{
			if (table == null)
			{
				uint[] t = new uint[256];
				for (uint n = 0; n < 256; n++)
				{
					uint c = n;
					for (int k = 0; k < 8; k++)
					{
						c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
					}
					t[n] = c;
				}
				table = t;
			}
			crc = 0xFFFFFFFF;
		}

		public void DoData(byte[] data, int length)
		{
			for (int i = 0; i < length; i++)
			{
				crc = table[(crc ^ data[i]) & 0xFF] ^ (crc >> 8);
			}
		}

		public void Stop()
		{
			crc ^= 0xFFFFFFFF;
		}
	}
}
