/*
 * Asks a fixed list of time servers over UDP for network time and returns the first reply that
 * passes validation. GetNTPTime walks the list through GetServername, which rotates an index kept
 * on the instance. Each call therefore tries every server once, starting after the last server
 * this instance used. GetServer resolves each name, and any failure is logged before the loop
 * moves on. When no server gives a valid answer, NoTimeServerFoundException is raised.
 */
using System;
using System.Net.Sockets;
using System.Net;
using Pririvia.Framework.Logging;
using Pririvia.Framework;

namespace Pririvia.Eapp.BusinessObjects
{
	public class NTPNetworkTime
	{
		public static string[] srvs = new String[]{
													  "time.nist.gov",
													  "pool.ntp.org",
													  "north-america.pool.ntp.org",
													  "ntp1.inrim.it",
													  "ntp2.inrim.it"
												  };


		private const int timesForEachServer = 1;

		/// <summary>
		/// Starts at -1 so the first GetServername call wraps to index 0.
		/// </summary>
		private int lastSrv;
		/// <summary>
		/// Receive timeout in milliseconds, applied to each server's socket. With the default, a
		/// pass over all five failing servers spends up to about 7.5 seconds in receives alone.
		/// </summary>
		private int _requestTimeout = 1500;

		public int RequestTimeout 
		{
			get{ return _requestTimeout; }
			set{ _requestTimeout = value; }
		}

		public NTPNetworkTime()
		{
			this.lastSrv = -1;
		}

		private string GetServername()
		{
			// The modulo wraps the index: with five names, the call after index 4 returns index 0.
			this.lastSrv = (this.lastSrv + 1) % srvs.Length;
			return srvs[this.lastSrv];
		}

		private IPAddress GetServer(string servername)
		{
			IPAddress[] addresslist = Dns.GetHostEntry(servername).AddressList;

			if (addresslist == null || addresslist.Length == 0)
				throw new NoTimeServerFoundException(String.Format("No ip found for {0}.", servername));

			// Only the first resolved address is tried.
			return addresslist[0];
		}

		public NTPClientData GetNTPTime()
		{
			PririviaBase log = new PririviaBase();
			// Declared outside the loop so the catch blocks can name the server that failed.
			string servername = string.Empty;

			for (int i = 0; i < srvs.Length; i++)
			{
				try
				{
					NTPClientData data = new NTPClientData();
					data.ServerName = servername = GetServername();
					IPAddress address = GetServer(data.ServerName);
					// Port 123 is the standard NTP port.
					IPEndPoint ep = new IPEndPoint(address, 123);

					using (Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp))
					{
						// A server that does not reply within the timeout makes Receive throw
						// SocketException, and the loop then tries the next server.
						socket.ReceiveTimeout = _requestTimeout;
						socket.Connect(ep);
						socket.Send(data.NTPData);
						// The reply overwrites the request in the same NTPData buffer.
						socket.Receive(data.NTPData);
						socket.Close();
					}

					// An invalid reply is dropped without logging, and the next server is tried.
					if (data.IsResponseValid())
						return data;
				}
				catch (SocketException socketException)
				{
					string strMessage = String.Empty;
					// Timeout and host-not-found are logged and the next server is tried, and so
					// is any other socket error (a refused connection from a dead server).
					switch (socketException.ErrorCode)
					{
						case 10060:
						{
							strMessage = String.Format("[10060] Time Server Timeout occurred on {0}.", servername);
							log.Log(strMessage, PriorityEnumeration.Warning);	
							break;
						}
						
						case 11001:
						{
							strMessage = String.Format("[10060] Time Server Host Not found: {0}.", servername);
							log.Log(strMessage, PriorityEnumeration.Warning);	
							break;
						}
						
						default:
						{
							log.Log(socketException.Message, PriorityEnumeration.Warning);
							break;
						}	
					}
				}
				catch (Exception e)
				{
					// Other failures are logged here and the loop continues, including the
					// NoTimeServerFoundException that GetServer throws.
					log.Log(e.Message, PriorityEnumeration.Warning);
				}
			}

			// Reached only when every server in srvs has thrown or given an invalid reply.
			throw new NoTimeServerFoundException("No working time server has been found.");
		}
	}
}
