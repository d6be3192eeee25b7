// Stand-in for the network time server: an SNTP responder on 127.0.0.1 answering each request
// with this machine's clock. Usage: Ntp.exe [port] (123 by default).
using System;
using System.Net;
using System.Net.Sockets;

namespace Ntp
{
    public static class Program
    {
        private static readonly DateTime Epoch = new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 123;
            using (UdpClient udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, port)))
            {
                Console.WriteLine("Ntp listening on 127.0.0.1:" + port);
                while (true)
                {
                    IPEndPoint client = new IPEndPoint(IPAddress.Any, 0);
                    byte[] request = udp.Receive(ref client);
                    if (request.Length < 48)
                    {
                        continue;
                    }
                    byte[] reply = new byte[48];
                    int version = (request[0] >> 3) & 7;
                    reply[0] = (byte)((version << 3) | 4); // no leap warning, the client's version, server mode
                    reply[1] = 1;                           // stratum 1: a primary reference
                    reply[2] = request[2];                  // poll interval
                    reply[3] = 0xEC;                        // precision, about a microsecond
                    Array.Copy(new byte[] { (byte)'L', (byte)'O', (byte)'C', (byte)'L' }, 0, reply, 12, 4);
                    DateTime now = DateTime.UtcNow;
                    WriteTime(reply, 16, now);              // reference time
                    Array.Copy(request, 40, reply, 24, 8);  // originate time: the client's transmit time
                    WriteTime(reply, 32, now);              // receive time
                    WriteTime(reply, 40, DateTime.UtcNow);  // transmit time
                    udp.Send(reply, reply.Length, client);
                }
            }
        }

        private static void WriteTime(byte[] buffer, int offset, DateTime time)
        {
            double seconds = (time - Epoch).TotalSeconds;
            ulong whole = (ulong)Math.Floor(seconds);
            ulong fraction = (ulong)((seconds - Math.Floor(seconds)) * 4294967296.0);
            for (int i = 0; i < 4; i++)
            {
                buffer[offset + 3 - i] = (byte)(whole >> (8 * i));
                buffer[offset + 7 - i] = (byte)(fraction >> (8 * i));
            }
        }
    }
}
