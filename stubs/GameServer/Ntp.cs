// Stand-in for the game's server: a small NTP responder on loopback for the client's NtpClient.
// It answers NTP v3/v4 client requests (mode 3) with a server reply (mode 4, stratum 1) that
// carries the receive and transmit times of this machine's clock and echoes the client's transmit
// time as the originate time, as RFC 5905 asks.
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace GameServer
{
    public static class Ntp
    {
        private static readonly DateTime Epoch = new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public static async Task Serve(int port)
        {
            using var udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, port));
            while (true)
            {
                UdpReceiveResult request;
                try
                {
                    request = await udp.ReceiveAsync();
                }
                catch (SocketException)
                {
                    // A client that went away (ICMP port unreachable): keep serving.
                    continue;
                }
                var received = DateTime.UtcNow;
                var q = request.Buffer;
                var version = (q.Length >= 48) ? (q[0] >> 3) & 7 : 0;
                if (q.Length < 48 || (q[0] & 7) != 3 || version < 3 || version > 4)
                {
                    continue;
                }
                var r = new byte[48];
                r[0] = (byte)((version << 3) | 4);      // LI 0, the client's version, mode 4 (server)
                r[1] = 1;                               // stratum 1: a primary reference
                r[2] = q[2];                            // poll interval, as asked
                r[3] = unchecked((byte)-20);            // precision, about a microsecond
                r[11] = 1;                              // root dispersion: 1/65536 s
                r[12] = (byte)'L'; r[13] = (byte)'O'; r[14] = (byte)'C'; r[15] = (byte)'L';
                var now = DateTime.UtcNow;
                Write(r, 16, now);                      // reference time
                Array.Copy(q, 40, r, 24, 8);            // originate = the client's transmit time
                Write(r, 32, received);                 // receive time
                Write(r, 40, DateTime.UtcNow);          // transmit time
                await udp.SendAsync(r, r.Length, request.RemoteEndPoint);
            }
        }

        // 32.32 fixed-point seconds since 1900, big-endian.
        private static void Write(byte[] buffer, int offset, DateTime time)
        {
            var ticks = (time - Epoch).Ticks;
            var seconds = (ulong)(ticks / TimeSpan.TicksPerSecond);
            var fraction = (ulong)(ticks % TimeSpan.TicksPerSecond) * 0x100000000UL / TimeSpan.TicksPerSecond;
            var value = (seconds << 32) | fraction;
            for (var i = 7; i >= 0; i--)
            {
                buffer[offset + i] = (byte)value;
                value >>= 8;
            }
        }
    }
}
