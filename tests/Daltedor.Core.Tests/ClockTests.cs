/*
 * Checks the NTP clock against a real chronyd on a free loopback port, with its files in a
 * temporary folder. The constructor picks the port, writes the chrony config and starts the
 * daemon. The test polls until the clock reports itself synchronized, then moves the LiteDB
 * watermark an hour ahead. Both the running clock and a fresh clock on the same watermark must
 * then report no earlier time than that mark. Dispose kills chronyd and deletes the folder.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using Daltedor.Configuration;
using Daltedor.Core.Storage;
using Daltedor.Core.Time;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Extensions.Options;

namespace Daltedor.Core.Tests;

/// <summary>Runs Debian's chronyd on 127.0.0.1 (its own clock, no system-clock control) as the time server.</summary>
public sealed class ClockTests : IDisposable
{
    private readonly string _dir = Directory.CreateTempSubdirectory("daltedor-clock-").FullName;
    private readonly Process _chronyd;
    private readonly string _server;

    public ClockTests()
    {
        int port;
        // Binding to port 0 makes the OS choose a free UDP port; the probe socket is closed before
        // chronyd binds that port.
        using (var probe = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0))) port = ((IPEndPoint)probe.Client.LocalEndPoint!).Port;
        _server = $"127.0.0.1:{port}";
        var conf = Path.Combine(_dir, "chrony.conf");
        File.WriteAllLines(conf,
        [
            "local stratum 8", "allow 127.0.0.1", "bindaddress 127.0.0.1", $"port {port}", "cmdport 0",
            $"pidfile {_dir}/chronyd.pid", $"driftfile {_dir}/drift",
        ]);
        // -x keeps chronyd from adjusting the system clock, and -d keeps it in the foreground as a
        // child process that Dispose can kill.
        _chronyd = Process.Start(new ProcessStartInfo("chronyd", ["-x", "-d", "-f", conf]) { RedirectStandardError = true, RedirectStandardOutput = true })!;
    }

    [Fact]
    public async Task The_clock_syncs_over_NTP_and_never_goes_back_past_its_watermark()
    {
        using var db = new DaltedorDatabase(Options.Create(new DaltedorOptions { DataDirectory = _dir }));
        var watermark = new LiteDbClockWatermarkStore(db);
        var clock = new NtpDaltedorClock(watermark, NullLogger<NtpDaltedorClock>.Instance);
        // chronyd may not answer at once, so the test tries up to 40 syncs 250 ms apart, about 10
        // seconds in all.
        for (var i = 0; i < 40 && !clock.IsSynchronized; i++)
        {
            await Task.Delay(250);
            await clock.SyncAsync(_server);
        }
        Assert.True(clock.IsSynchronized);

        // A mark left by an earlier run whose time was ahead of this one.
        var ahead = clock.GetUtcTime().AddHours(1);
        watermark.Advance(ahead);

        Assert.True(clock.GetUtcTime() >= ahead);
        // The new clock has never synced, so only the stored watermark can hold it at or after the
        // mark.
        var restarted = new NtpDaltedorClock(watermark, NullLogger<NtpDaltedorClock>.Instance);
        Assert.True(restarted.GetUtcTime() >= ahead);
    }

    public void Dispose()
    {
        _chronyd.Kill();
        _chronyd.WaitForExit();
        // An IOException on delete is ignored, leaving the temporary folder behind rather than
        // failing the run.
        try { Directory.Delete(_dir, true); } catch (IOException) { }
    }
}
