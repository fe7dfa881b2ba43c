/*
 * Stands in for the GuerrillaNtp library (NtpClient, NtpClock), with only the members the fiscal
 * core's NtpDaltedorClock calls. QueryAsync does a real SNTP exchange (RFC 4330) over UDP with the
 * given server: "host" uses port 123, "host:port" another port (a server on this machine).
 */
using System.Buffers.Binary;
using System.Net.Sockets;

namespace GuerrillaNtp;

public sealed class NtpClient
{
    private static readonly DateTime NtpEpoch = new(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc);
    private readonly string _host;
    private readonly int _port = 123;

    public NtpClient(string host)
    {
        var colon = host.LastIndexOf(':');
        if (colon > 0 && int.TryParse(host[(colon + 1)..], out var port))
        {
            _host = host[..colon];
            _port = port;
        }
        else
        {
            _host = host;
        }
    }

    public async Task<NtpClock> QueryAsync(CancellationToken token = default)
    {
        using var timeout = CancellationTokenSource.CreateLinkedTokenSource(token);
        timeout.CancelAfter(TimeSpan.FromSeconds(3));
        using var udp = new UdpClient();
        udp.Connect(_host, _port);

        var request = new byte[48];
        request[0] = 0x23; // leap 0, version 4, mode 3 (client)
        var t1 = DateTime.UtcNow;
        WriteTimestamp(request.AsSpan(40), t1);
        await udp.SendAsync(request, timeout.Token).ConfigureAwait(false);

        while (true)
        {
            var reply = (await udp.ReceiveAsync(timeout.Token).ConfigureAwait(false)).Buffer;
            var t4 = DateTime.UtcNow;
            // Only the answer to this request counts: a server reply echoes our transmit time.
            if (reply.Length < 48 || (reply[0] & 7) != 4
                || !reply.AsSpan(24, 8).SequenceEqual(request.AsSpan(40, 8)))
                continue;
            var t2 = ReadTimestamp(reply.AsSpan(32));
            var t3 = ReadTimestamp(reply.AsSpan(40));
            var offset = TimeSpan.FromTicks(((t2 - t1) + (t3 - t4)).Ticks / 2);
            var leap = reply[0] >> 6;
            var stratum = reply[1];
            return new NtpClock(offset, leap != 3 && stratum is >= 1 and <= 15);
        }
    }

    private static void WriteTimestamp(Span<byte> span, DateTime utc)
    {
        var ticks = (utc - NtpEpoch).Ticks;
        BinaryPrimitives.WriteUInt32BigEndian(span, (uint)(ticks / TimeSpan.TicksPerSecond));
        BinaryPrimitives.WriteUInt32BigEndian(span[4..], (uint)((ticks % TimeSpan.TicksPerSecond) * 0x1_0000_0000L / TimeSpan.TicksPerSecond));
    }

    private static DateTime ReadTimestamp(ReadOnlySpan<byte> span)
    {
        var seconds = BinaryPrimitives.ReadUInt32BigEndian(span);
        var fraction = BinaryPrimitives.ReadUInt32BigEndian(span[4..]);
        // Era 1 starts in 2036: a seconds field below 2^31 is read as the next era.
        var era = seconds < 0x8000_0000u ? 0x1_0000_0000L : 0L;
        return NtpEpoch.AddTicks((seconds + era) * TimeSpan.TicksPerSecond + fraction * TimeSpan.TicksPerSecond / 0x1_0000_0000L);
    }
}

/// <summary>The result of a query: this machine's clock corrected by the measured offset.</summary>
public sealed class NtpClock(TimeSpan correctionOffset, bool synchronized)
{
    public TimeSpan CorrectionOffset { get; } = correctionOffset;
    public bool Synchronized { get; } = synchronized;
    public DateTimeOffset UtcNow => DateTimeOffset.UtcNow + CorrectionOffset;
    public DateTimeOffset Now => DateTimeOffset.Now + CorrectionOffset;
}
