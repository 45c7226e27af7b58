namespace Library
{
	/// <summary>
	/// The CRC-16 of X.25 (HDLC), fed in blocks between Start and Stop.
	/// </summary>
	public class CRC16
	{
		private int crc;

		public int CRC
		{
			get { return crc; }
		}

		public void Start()
		{
			crc = 0xFFFF;
		}

		public void DoData(byte[] data, int length)
		{
			for (int i = 0; i < length; i++)
			{
				crc ^= data[i];
				for (int k = 0; k < 8; k++)
				{
					crc = (crc & 1) != 0 ? 0x8408 ^ (crc >> 1) : crc >> 1;
				}
			}
		}

		public void Stop()
		{
			crc ^= 0xFFFF;
		}
	}
}
