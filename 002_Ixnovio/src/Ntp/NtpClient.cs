using System;
using System.Net;
using System.Net.Sockets;

namespace Ixnovio.Ntp
{
    /// <summary>
    /// Asks one NTP server for the time over UDP (RFC 5905, client mode) and works out how far the
    /// local clock is off.
    /// </summary>
    public class NtpClient : IDisposable
    {
        private const int PacketLength = 48;
        private static readonly DateTime Epoch = new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        private readonly UdpClient _udpClient;
        private readonly IPEndPoint _server;

        public NtpClient(IPAddress address, int port)
        {
            _server = new IPEndPoint(address, port);
            _udpClient = new UdpClient(address.AddressFamily);
            _udpClient.Client.ReceiveTimeout = 3000;
        }

        /// <summary>
        /// The time to add to the local clock to get the server's: ((T2 - T1) + (T3 - T4)) / 2.
        /// </summary>
        public TimeSpan GetCorrectionOffset()
        {
            var request = new byte[PacketLength];
            // Leap indicator 0, version 4, client mode.
            request[0] = (byte)(4 << 3 | (int)NtpMode.Client);
            var originate = DateTime.UtcNow;
            WriteTimestamp(request, 40, originate);
            _udpClient.Send(request, request.Length, _server);

            var remote = new IPEndPoint(IPAddress.Any, 0);
            var reply = _udpClient.Receive(ref remote);
            var destination = DateTime.UtcNow;
            if (reply.Length < PacketLength)
                throw new InvalidOperationException("NTP reply too short");
            if ((NtpMode)(reply[0] & 7) != NtpMode.Server)
                throw new InvalidOperationException("NTP reply not in server mode");
            if ((NtpLeapIndicator)(reply[0] >> 6) == NtpLeapIndicator.AlarmCondition)
                throw new InvalidOperationException("NTP server is not synchronised");

            var receive = ReadTimestamp(reply, 32);
            var transmit = ReadTimestamp(reply, 40);
            return TimeSpan.FromTicks(((receive - originate) + (transmit - destination)).Ticks / 2);
        }

        private static void WriteTimestamp(byte[] packet, int offset, DateTime time)
        {
            var ticks = (time - Epoch).Ticks;
            var seconds = (ulong)(ticks / TimeSpan.TicksPerSecond);
            var fraction = (ulong)(ticks % TimeSpan.TicksPerSecond) * 0x100000000UL / TimeSpan.TicksPerSecond;
            var value = seconds << 32 | fraction;
            for (int i = 7; i >= 0; i--, value >>= 8)
                packet[offset + i] = (byte)value;
        }

        private static DateTime ReadTimestamp(byte[] packet, int offset)
        {
            ulong value = 0;
            for (int i = 0; i < 8; i++)
                value = value << 8 | packet[offset + i];
            var seconds = value >> 32;
            var fraction = value & 0xFFFFFFFFUL;
            return Epoch.AddTicks((long)seconds * TimeSpan.TicksPerSecond + (long)(fraction * TimeSpan.TicksPerSecond >> 32));
        }

        public void Dispose()
        {
            _udpClient.Dispose();
        }
    }
}
