/*
 * Runs a loop that, every errors interval, reads log bytes appended since an on-disk cursor and
 * keeps only warning and error lines. It posts those lines, or just a status snapshot when one is
 * due, as gzip multipart to the configured endpoint. The cursor advances only after a successful
 * post. If the reply sets full_requested, SendFullAsync posts yesterday's and today's redacted
 * logs in 6 MB parts. One semaphore serialises cursor handling and full sends. The loop never
 * starts when UploadUrl and UploadToken are both set.
 */
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Daltedor.Configuration;
using Daltedor.Core;
using Daltedor.Core.Audit;
using Daltedor.Core.Diagnostics;
using Daltedor.Core.Metering;
using Daltedor.Core.Pos;
using Daltedor.Core.Storage;
using Daltedor.Licensing;
using System.Diagnostics;
using System.IO.Compression;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;

namespace Daltedor.Api;

public sealed class DiagnosticsUploadService(
    IOptionsMonitor<DaltedorOptions> options,
    ISePinCache pinCache,
    ITokenService tokenService,
    AuditCadence cadence,
    IAuditQueue queue,
    LicenseService license,
    ITurnoverMeter turnover,
    ILogger<DiagnosticsUploadService> logger) : BackgroundService
{
    /// <summary>
    /// Caps each tick's read, so a large backlog drains over several ticks instead of one huge
    /// upload.
    /// </summary>
    private const int MaxReadBytes = 2 * 1024 * 1024;
    private const int FullChunkBytes = 6 * 1024 * 1024;
    private static readonly HttpClient Http = new() { Timeout = TimeSpan.FromSeconds(60) };
    private static readonly JsonSerializerOptions StateJson = new() { WriteIndented = true };

    /// <summary>
    /// Non-reentrant (count 1), so code holding it must never call SendFullAsync.
    /// </summary>
    private readonly SemaphoreSlim _lock = new(1, 1);
    private string? _fingerprint;
    /// <summary>
    /// Starts at MinValue so the first tick always counts a status as due; it lives only in memory,
    /// so every restart sends a status on its first tick.
    /// </summary>
    private DateTime _lastStatusUtc = DateTime.MinValue;

    private string StatePath => Path.Combine(options.CurrentValue.DataDirectory, "diagnostics-upload.json");

    private bool AccreditationTelemetryActive
    {
        get
        {
            var d = options.CurrentValue.Diagnostics;
            return !string.IsNullOrWhiteSpace(d.UploadUrl) && !string.IsNullOrWhiteSpace(d.UploadToken);
        }
    }

    private bool Configured
    {
        get
        {
            var d = options.CurrentValue.Diagnostics;
            return !string.IsNullOrWhiteSpace(d.DefyUrl) && !string.IsNullOrWhiteSpace(d.DefyKey);
        }
    }

    protected override async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        if (AccreditationTelemetryActive)
        {
            return;
        }
        // The one-minute delay lets the host finish starting before the first upload attempt.
        try { await Task.Delay(TimeSpan.FromMinutes(1), stoppingToken).ConfigureAwait(false); }
        catch (OperationCanceledException) { return; }

        while (!stoppingToken.IsCancellationRequested)
        {
            try
            {
                await TickAsync(stoppingToken).ConfigureAwait(false);
            }
            catch (Exception ex) when (ex is not OperationCanceledException || !stoppingToken.IsCancellationRequested)
            {
                logger.LogDebug(ex, "Diagnostics upload skipped.");
            }
            var interval = options.CurrentValue.Diagnostics.ErrorsInterval;
            // A zero or negative ErrorsInterval falls back to five minutes, which avoids a tight
            // loop.
            try { await Task.Delay(interval > TimeSpan.Zero ? interval : TimeSpan.FromMinutes(5), stoppingToken).ConfigureAwait(false); }
            catch (OperationCanceledException) { break; }
        }
    }

    private async Task TickAsync(CancellationToken ct)
    {
        var d = options.CurrentValue.Diagnostics;
        if (!d.SendToDefy || !Configured)
        {
            return;
        }

        await _lock.WaitAsync(ct).ConfigureAwait(false);
        bool full;
        try
        {
            var state = LoadState();
            var (text, newPos, file) = ReadNewLines(state);
            var filtered = DiagnosticsLogFilter.WarningsAndErrors(text);

            // A non-positive StatusInterval falls back to one hour.
            var statusDue = DateTime.UtcNow - _lastStatusUtc >= (d.StatusInterval > TimeSpan.Zero ? d.StatusInterval : TimeSpan.FromHours(1));
            var sendErrors = filtered.Length > 0;
            if (!sendErrors && !statusDue)
            {
                // The cursor is still saved when nothing is sent, so lines read but filtered out
                // are not read again.
                SaveState(new UploadState { File = file, Pos = newPos });
                return;
            }

            var response = await PostAsync("errors", sendErrors ? Encoding.UTF8.GetBytes(filtered) : null, ct).ConfigureAwait(false);
            if (response is null)
            {
                return; // upload rejected — retry the same lines next tick
            }
            SaveState(new UploadState { File = file, Pos = newPos });
            _lastStatusUtc = DateTime.UtcNow;
            full = response.Value;
        }
        finally
        {
            _lock.Release();
        }

        // This runs after the lock is released because SendFullAsync takes the same semaphore and
        // would block forever if called while it is held.
        if (full)
        {
            var fulfilled = await SendFullAsync(ct).ConfigureAwait(false);
            logger.LogInformation("Diagnostics: Defy support requested the full log — {Outcome}.",
                fulfilled.Ok ? $"sent ({fulfilled.Chunks} part(s))" : "not sent: " + fulfilled.Error);
        }
    }

    /// <summary>Sends the complete recent log bundle on demand (the support-requested path),
    /// chunked into 6 MB parts. Holds the upload lock for its duration so the error cursor
    /// isn't advanced under an in-flight full send.</summary>
    public async Task<SendResult> SendFullAsync(CancellationToken ct = default)
    {
        if (!Configured)
        {
            return new SendResult(false, 0, "Diagnostics upload is not configured in this build.");
        }

        await _lock.WaitAsync(ct).ConfigureAwait(false);
        var chunks = 0;
        try
        {
            // Only yesterday's and today's local-date files are candidates; missing ones are
            // dropped.
            var files = new[] { DateTime.Now.AddDays(-1), DateTime.Now }
                .Select(LogFileFor).Where(File.Exists).ToArray();
            if (files.Length == 0)
            {
                return new SendResult(false, 0, "No log files found.");
            }

            foreach (var file in files)
            {
                var text = DiagnosticsLogFilter.Redact(ReadShared(file, 0, long.MaxValue).Text);
                var payload = Encoding.UTF8.GetBytes($"===== {Path.GetFileName(file)} =====\n{text}");
                // Each file's payload is cut into fixed slices, and only the first slice carries
                // the file-name header: for example, 13 MB gives parts of 6, 6 and 1 MB, which is
                // three posts.
                for (var offset = 0; offset < payload.Length; offset += FullChunkBytes)
                {
                    var chunk = payload.AsSpan(offset, Math.Min(FullChunkBytes, payload.Length - offset)).ToArray();
                    var response = await PostAsync("full", chunk, ct).ConfigureAwait(false);
                    if (response is null)
                    {
                        // Parts already accepted stay counted in Chunks, so the caller sees how
                        // far the send got.
                        return new SendResult(false, chunks, "Defy did not accept the upload (offline, or today's quota reached).");
                    }
                    chunks++;
                }
            }

            return new SendResult(true, chunks, null);
        }
        catch (Exception ex) when (ex is not OperationCanceledException || !ct.IsCancellationRequested)
        {
            return new SendResult(false, chunks, ex.Message);
        }
        finally
        {
            _lock.Release();
        }
    }

    /// <summary>Posts one upload. Returns the server's "full log requested" flag, or null when the
    /// upload didn't land (the buffered lines stay put to be retried).</summary>
    private async Task<bool?> PostAsync(string kind, byte[]? log, CancellationToken ct)
    {
        var d = options.CurrentValue.Diagnostics;
        // The fingerprint is computed once per service instance and reused for every post.
        _fingerprint ??= DeviceFingerprint.Compute();
        var uid = pinCache.Uid;
        var exePath = Environment.ProcessPath;
        var fileVersion = exePath is not null && File.Exists(exePath) ? FileVersionInfo.GetVersionInfo(exePath).FileVersion ?? "?" : "?";

        using var form = new MultipartFormDataContent();
        form.Add(new StringContent(_fingerprint), "device_fingerprint");
        form.Add(new StringContent(kind), "kind");
        if (uid is not null)
        {
            form.Add(new StringContent(uid), "uid");
        }
        form.Add(new StringContent($"{fileVersion} (sw {options.CurrentValue.Device.SoftwareVersion})"), "app_version");
        form.Add(new StringContent(Environment.MachineName), "machine");
        // The snapshot is attached to every post, so a post with no log lines still reports
        // status.
        form.Add(new StringContent(Snapshot(uid, fileVersion)), "snapshot");
        // A null or empty log adds no file part at all.
        if (log is { Length: > 0 })
        {
            var part = new ByteArrayContent(Gzip(log));
            part.Headers.ContentType = new MediaTypeHeaderValue("application/gzip");
            form.Add(part, "log", kind + ".log.gz");
        }

        using var request = new HttpRequestMessage(HttpMethod.Post, d.DefyUrl) { Content = form };
        request.Headers.Add("X-Device-Key", d.DefyKey);
        request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

        using var response = await Http.SendAsync(request, ct).ConfigureAwait(false);
        if (!response.IsSuccessStatusCode)
        {
            logger.LogDebug("Diagnostics upload rejected: HTTP {Status}.", (int)response.StatusCode);
            // Null means not accepted, so TickAsync leaves the cursor where it was. Exceptions
            // thrown by SendAsync are not caught here and reach the caller instead.
            return null;
        }
        try
        {
            using var doc = JsonDocument.Parse(await response.Content.ReadAsStringAsync(ct).ConfigureAwait(false));
            return doc.RootElement.TryGetProperty("full_requested", out var flag) && flag.ValueKind == JsonValueKind.True;
        }
        catch (JsonException)
        {
            // A success reply with an unparsable body still counts as delivered, and it only means
            // no full log was requested.
            return false;
        }
    }

    private string Snapshot(string? uid, string fileVersion)
    {
        var state = license.State;
        var snapshot = new
        {
            at = DateTime.UtcNow,
            fileVersion,
            uid,
            pinCached = uid is not null,
            taxCoreToken = tokenService.HasValidToken,
            licence = new { edition = state.Edition.ToString(), tier = state.Tier, expired = state.IsExpired },
            turnover = turnover.CurrentEntries().Select(e => new { tin = e.Tin, year = e.Year, thisDevice = e.Net, allDevices = e.Effective, lastSyncUtc = e.LastSyncUtc }).ToArray(),
            audit = new
            {
                awaitingProof = cadence.AwaitingProof,
                lastStartUtc = cadence.LastStartUtc == DateTime.MinValue ? (DateTime?)null : cadence.LastStartUtc,
                queued = uid is null ? 0 : queue.Count(uid)
            }
        };
        return JsonSerializer.Serialize(snapshot);
    }

    private string LogFileFor(DateTime localDay) => Path.Combine(options.CurrentValue.DataDirectory, "logs", $"daltedor-{localDay:yyyyMMdd}.log");

    /// <summary>The new lines since the cursor. A partly written line is held back by
    /// yielding only through the last newline — it's sent once it completes.</summary>
    private (string Text, long Pos, string File) ReadNewLines(UploadState state)
    {
        var today = LogFileFor(DateTime.Now);
        // While the cursor still points at an earlier day's file, its unread tail is drained
        // first. Only when that tail yields nothing does reading move to today's file from offset
        // 0.
        if (state.File is { } cursorFile && !string.Equals(cursorFile, today, StringComparison.OrdinalIgnoreCase) && File.Exists(cursorFile))
        {
            var tail = ReadShared(cursorFile, state.Pos, MaxReadBytes);
            if (tail.Text.Length > 0)
            {
                return (tail.Text, tail.Pos, cursorFile);
            }
            state = new UploadState { File = today, Pos = 0 };
        }
        // This covers a fresh state (File null) and a cursor file that no longer exists; both
        // restart at the start of today's file.
        if (!string.Equals(state.File, today, StringComparison.OrdinalIgnoreCase))
        {
            state = new UploadState { File = today, Pos = 0 };
        }
        if (!File.Exists(today))
        {
            // When today's file doesn't exist yet, empty text is returned and the cursor stays on
            // today's path.
            return (string.Empty, state.Pos, today);
        }
        var read = ReadShared(today, state.Pos, MaxReadBytes);
        return (read.Text, read.Pos, today);
    }

    private static (string Text, long Pos) ReadShared(string path, long pos, long max)
    {
        // The share flags allow reading while the logger is still writing to, or rotating, the
        // file.
        using var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete);
        // A position past the end means the file was truncated or replaced, so reading restarts
        // from the beginning.
        if (pos > stream.Length)
        {
            pos = 0;
        }
        // Count is the smaller of max and the bytes left, clamped to int for the array size.
        var count = (int)Math.Min(Math.Min(max, int.MaxValue), stream.Length - pos);
        if (count <= 0)
        {
            return (string.Empty, pos);
        }
        stream.Seek(pos, SeekOrigin.Begin);
        var buffer = new byte[count];
        var read = 0;
        // Read may return fewer bytes than asked, so it loops until count is reached or the stream
        // ends.
        while (read < count)
        {
            var n = stream.Read(buffer, read, count - read);
            if (n == 0)
            {
                break;
            }
            read += n;
        }
        // Worked example: buffer "ab\ncd" with read=5 finds the newline at index 2. It returns
        // "ab\n" and pos+3, and "cd" is read again next time.
        var lastNewline = Array.LastIndexOf(buffer, (byte)'\n', read - 1);
        if (lastNewline < 0)
        {
            // With no complete line, the position is unchanged so nothing is skipped.
            return (string.Empty, pos);
        }
        return (Encoding.UTF8.GetString(buffer, 0, lastNewline + 1), pos + lastNewline + 1);
    }

    private UploadState LoadState()
    {
        try
        {
            // A missing file, unreadable JSON or a literal null all yield a fresh state, which
            // ReadNewLines treats as the start of today's file.
            return File.Exists(StatePath)
                   && JsonSerializer.Deserialize<UploadState>(File.ReadAllText(StatePath)) is { } state
                ? state
                : new UploadState();
        }
        catch
        {
            return new UploadState();
        }
    }

    private void SaveState(UploadState state)
    {
        try
        {
            Directory.CreateDirectory(options.CurrentValue.DataDirectory);
            File.WriteAllText(StatePath, JsonSerializer.Serialize(state, StateJson));
        }
        catch
        {
            // a failed cursor save just means a little re-sending
        }
    }

    private static byte[] Gzip(byte[] data)
    {
        using var buffer = new MemoryStream();
        // leaveOpen keeps the MemoryStream usable after the gzip stream is disposed. The disposal,
        // which closes this block before ToArray, writes the gzip trailer.
        using (var gzip = new GZipStream(buffer, CompressionLevel.Optimal, leaveOpen: true))
        {
            gzip.Write(data, 0, data.Length);
        }
        return buffer.ToArray();
    }

    /// <summary>
    /// File is the full path of the log being read, and Pos is the byte offset just past the last
    /// complete line sent.
    /// </summary>
    private sealed class UploadState
    {
        public string? File { get; set; }
        public long Pos { get; set; }
    }

    /// <summary>
    /// Chunks counts the parts the server accepted, and Error is null only when Ok is true.
    /// </summary>
    public sealed record SendResult(bool Ok, int Chunks, string? Error);
}
