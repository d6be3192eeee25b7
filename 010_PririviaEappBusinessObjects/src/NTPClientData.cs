using System;

namespace Pririvia.Eapp.BusinessObjects
{
	/// <summary>
	/// One SNTP exchange: the 48-byte packet sent as a client request and overwritten by the
	/// server's reply, and the time the reply carries.
	/// </summary>
	public class NTPClientData
	{
		private const int ModeServer = 4;
		private static readonly DateTime Epoch = new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		public string ServerName;
		public byte[] NTPData = new byte[48];

		public NTPClientData()
		{
			// Leap indicator 0, version 3, mode 3 (client).
			NTPData[0] = 0x1B;
		}

		/// <summary>
		/// A reply comes from a server (mode 4), synchronised (stratum 1 to 15) and with a
		/// transmit time set.
		/// </summary>
		public bool IsResponseValid()
		{
			int mode = NTPData[0] & 0x7;
			int stratum = NTPData[1];
			return mode == ModeServer && stratum >= 1 && stratum <= 15 && ReadTimestamp(40) != 0;
		}

		/// <summary>
		/// The server's transmit time, in local time.
		/// </summary>
		public DateTime TransmitTimestamp
		{
			get
			{
				ulong stamp = ReadTimestamp(40);
				double seconds = (stamp >> 32) + (stamp & 0xFFFFFFFFUL) / 4294967296.0;
				return Epoch.AddSeconds(seconds).ToLocalTime();
			}
		}

		private ulong ReadTimestamp(int offset)
		{
			ulong value = 0;
			for (int i = 0; i < 8; i++)
				value = (value << 8) | NTPData[offset + i];
			return value;
		}
	}
}
