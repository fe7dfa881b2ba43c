/*
 * Tracks whether the native helper executable can be launched and reports changes. A hosted loop
 * wakes every 30 seconds, or sooner when a watcher on the helper's folder pokes a semaphore, and
 * runs a full probe when one is due, when the file has just vanished, or when it has come back.
 * CheckNowAsync runs the probe, updates State, and logs and raises StateChanged only when the
 * result differs. The probe starts the helper with stdin closed and waits up to ten seconds for
 * exit code 1.
 */
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace Daltedor.Api;

/// <summary>
/// Checks that the native sign-on helper can be started at all (see
/// <see cref="NativeHelperState"/>).
///
/// The probe needs no card: with its stdin closed immediately the helper is expected to exit
/// with code 1. A missing helper is reported as a connectivity problem; invoices still sign.
/// </summary>
public sealed class NativeHelperHealthService : BackgroundService
{
    private static readonly TimeSpan Every = TimeSpan.FromHours(1);
    private static readonly TimeSpan QuickEvery = TimeSpan.FromSeconds(30);

    private readonly ILogger<NativeHelperHealthService> _logger;
    /// <summary>
    /// Starts empty with a maximum count of one, so any number of pokes before the loop waits give
    /// a single early wake-up.
    /// </summary>
    private readonly SemaphoreSlim _recheck = new(0, 1);

    public NativeHelperHealthService(ILogger<NativeHelperHealthService> logger) => _logger = logger;

    /// <summary>Absolute path of the helper EXE.</summary>
    public static string HelperPath => Path.Combine(AppContext.BaseDirectory, "native", "daltedor-token.exe");

    /// <summary>
    /// The DALTEDOR's own folder — the path the firm should add to their endpoint-protection
    /// exclusions (see <see cref="NativeHelperState.Missing"/>/<see cref="NativeHelperState.Blocked"/>).
    /// </summary>
    public static string AppFolder => AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);

    /// <summary>
    /// Starts as Unknown, which no probe returns, so the first check always counts as a change and
    /// is logged and raised.
    /// </summary>
    public NativeHelperState State { get; private set; } = NativeHelperState.Unknown;

    /// <summary>Fired only when the state actually changes.</summary>
    public event Action<NativeHelperState>? StateChanged;

    protected override async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        // Watching the folder triggers a prompt recheck when the helper is deleted, created,
        // changed or renamed.
        using var watcher = TryWatch();
        // MinValue makes the first pass run a full probe.
        var nextFull = DateTime.MinValue;
        while (!stoppingToken.IsCancellationRequested)
        {
            var helperExists = File.Exists(HelperPath);
            var recovered = State == NativeHelperState.Missing && helperExists;
            // A full probe runs at most hourly, or at once when the file disappears or comes
            // back; between those the check is a single File.Exists.
            if ((DateTime.UtcNow >= nextFull || (!helperExists && State != NativeHelperState.Missing)) || recovered)
            {
                // A watcher wake-up doesn't force a probe by itself; it only shortens the wait
                // before the conditions are checked. If the helper is deleted while Ok, the probe
                // reports Missing at once; while it stays absent, probes return to hourly.
                await CheckNowAsync(stoppingToken).ConfigureAwait(false);
                nextFull = DateTime.UtcNow + Every;
            }
            // The result is ignored, because a timeout and a poke both lead to the next pass;
            // cancellation ends the service.
            try { await _recheck.WaitAsync(QuickEvery, stoppingToken).ConfigureAwait(false); }
            catch (OperationCanceledException) { return; }
        }
    }

    /// <summary>Best effort — the periodic loop covers a missed/never-raised event anyway.</summary>
    private FileSystemWatcher? TryWatch()
    {
        try
        {
            var dir = Path.GetDirectoryName(HelperPath)!;
            // With no folder there is nothing to watch, and the 30-second check still notices the
            // helper appearing.
            if (!Directory.Exists(dir)) return null;
            var w = new FileSystemWatcher(dir, Path.GetFileName(HelperPath))
            {
                NotifyFilter = NotifyFilters.FileName | NotifyFilters.Size | NotifyFilters.LastWrite,
            };
            FileSystemEventHandler kick = (_, _) => Poke();
            w.Deleted += kick; w.Created += kick; w.Changed += kick;
            // Renamed uses a different handler type, so it needs its own lambda.
            w.Renamed += (_, _) => Poke();
            w.EnableRaisingEvents = true;
            return w;
        }
        catch (Exception ex)
        {
            _logger.LogDebug(ex, "Could not watch the native folder; falling back to the 30-second check.");
            return null;
        }
    }

    private void Poke()
    {
        // Bounded: SemaphoreFullException just means a recheck is already pending — coalesce.
        try { _recheck.Release(); }
        catch (SemaphoreFullException) { }
    }

    public async Task<NativeHelperState> CheckNowAsync(CancellationToken ct = default)
    {
        var state = await ProbeAsync(ct).ConfigureAwait(false);
        // Logging and StateChanged happen only on a change, so a lasting Blocked or Missing state
        // is not logged every hour.
        if (state != State)
        {
            State = state;
            switch (state)
            {
                case NativeHelperState.Missing:
                    _logger.LogWarning("Security software appears to have removed {Helper}. Invoices still sign, but cannot be sent to FRCS. What to do: add {Folder} to the antivirus / endpoint protection exclusions, then reinstall XPOS ESDC.", HelperPath, AppFolder);
                    break;
                case NativeHelperState.Blocked:
                    _logger.LogWarning("Security software appears to be blocking {Helper} from running. Invoices still sign, but cannot be sent to FRCS. What to do: add {Folder} to the antivirus / endpoint protection exclusions.", HelperPath, AppFolder);
                    break;
                case NativeHelperState.Ok:
                    _logger.LogInformation("FRCS sign-in helper check passed.");
                    break;
            }
            StateChanged?.Invoke(state);
        }
        return state;
    }

    private static async Task<NativeHelperState> ProbeAsync(CancellationToken ct)
    {
        var path = HelperPath;
        if (!File.Exists(path)) return NativeHelperState.Missing;
        // When the caller's own token is cancelled, exceptions skip both handlers below and
        // propagate, so a shutdown is never reported as a blocked helper.
        try
        {
            var psi = new System.Diagnostics.ProcessStartInfo(path)
            {
                UseShellExecute = false,
                CreateNoWindow = true,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            using var process = System.Diagnostics.Process.Start(psi);
            // Process.Start returning null is treated as blocked.
            if (process is null) return NativeHelperState.Blocked;
            process.StandardInput.Close(); // no input → exit 1 without touching any card reader
            using var timeout = CancellationTokenSource.CreateLinkedTokenSource(ct);
            // The ten-second limit is linked to the caller's token, so both a shutdown and a hung
            // helper end the wait.
            timeout.CancelAfter(TimeSpan.FromSeconds(10));
            try { await process.WaitForExitAsync(timeout.Token).ConfigureAwait(false); }
            catch (OperationCanceledException)
            {
                try { process.Kill(entireProcessTree: true); } catch (Exception) { }
                throw;
            }
            // Any exit code other than 1 counts as blocked.
            return process.ExitCode == 1 ? NativeHelperState.Ok : NativeHelperState.Blocked;
        }
        catch (OperationCanceledException) when (!ct.IsCancellationRequested)
        {
            return NativeHelperState.Blocked; // started but hung
        }
        catch (Exception) when (!ct.IsCancellationRequested)
        {
            // File exists but could not even be launched (AV quarantine, locked down execution).
            return File.Exists(path)
                ? NativeHelperState.Blocked
                : NativeHelperState.Missing;
        }
    }
}
