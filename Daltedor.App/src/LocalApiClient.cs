/*
 * Wraps the local fiscal service's HTTP endpoints behind one HttpClient whose base address comes
 * from the listener binding. Reads go through GetJsonAsync and Parse and come back as JsonElement,
 * while most POST actions return a success flag with the trimmed reply text. Invoice creation
 * keeps a per-instance map from each serialized request body to a generated request id, so
 * retrying an identical body reuses that id until a success reply clears it. Date-ranged queries
 * send their bounds in round-trip "o" format, escaped into the query string. LogExporter zips a
 * log folder tree into one archive and replaces any existing file.
 */
using System.Collections.Concurrent;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;
using Daltedor.Api;

namespace Daltedor.App;

/// <summary>SE client: reads the device through the same localhost listener
/// the fiscal API rides. It keeps the PIN session and invoice download
/// inside the Process.</summary>
public sealed class LocalApiClient
{
    private readonly HttpClient _http;
    /// <summary>
    /// Web defaults give camelCase names when serializing invoice and preview requests, and
    /// case-insensitive property matching when reading.
    /// </summary>
    private static readonly JsonSerializerOptions Web = new(JsonSerializerDefaults.Web);
    /// <summary>
    /// Keyed by the exact serialized text with ordinal comparison, so bodies that differ only in
    /// spacing or property order get different ids; entries survive a failed status or a thrown
    /// send, which is what lets a retry find its id again.
    /// </summary>
    private readonly ConcurrentDictionary<string, string> _pendingInvoiceIds = new(StringComparer.Ordinal);

    public LocalApiClient(EsdcListener.Binding binding)
    {
        // The trailing slash makes relative paths such as "api/v3/status" append to the listener
        // URL instead of replacing its last segment; every call shares this client and its
        // 120-second timeout.
        _http = new HttpClient { BaseAddress = new Uri(binding.LocalUrl + "/"), Timeout = TimeSpan.FromSeconds(120) };
    }

    public Task<JsonElement> GetStatusAsync() => GetJsonAsync("api/v3/status");
    public Task<JsonElement> GetIdentityAsync() => GetJsonAsync("api/v3/se/identity");
    public Task<JsonElement> GetSafetyAsync() => GetJsonAsync("api/v3/se/safety");
    public Task<JsonElement> GetAmountAsync() => GetJsonAsync("api/v3/se/amount-status");
    public Task<JsonElement> GetAttentionAsync() => GetJsonAsync("api/v3/attention");

    /// <summary>
    /// The PIN goes as raw text, and the reply is returned trimmed whatever the HTTP status, so the
    /// caller must read the outcome from the text.
    /// </summary>
    public async Task<string> VerifyPinAsync(string pin)
    {
        using var content = new StringContent(pin, Encoding.UTF8, "text/plain");
        using var resp = await _http.PostAsync("api/v3/pin", content).ConfigureAwait(false);
        return (await resp.Content.ReadAsStringAsync().ConfigureAwait(false)).Trim();
    }

    public async Task<(bool ok, int status, string body)> CreateInvoiceAsync(object request)
    {
        // Appendix B.9: an explicit idempotency key travels with the request;
        // a repeat of the same body after a connection loss replays the
        // original outcome instead of double-spending a fiscal counter.
        var payload = JsonSerializer.Serialize(request, Web);
        // When the first attempt throws at SendAsync, its entry stays; calling again with an equal
        // request serializes to the same string and gets the same id. Concurrent calls with one
        // body also share one id.
        var requestId = _pendingInvoiceIds.GetOrAdd(payload, static _ => Guid.NewGuid().ToString("N"));
        using var content = new StringContent(payload, Encoding.UTF8, "application/json");
        using var msg = new HttpRequestMessage(HttpMethod.Post, "api/v3/invoices") { Content = content };
        msg.Headers.Add("RequestId", requestId);
        using var resp = await _http.SendAsync(msg).ConfigureAwait(false);
        var body = await resp.Content.ReadAsStringAsync().ConfigureAwait(false);
        // Removal matches both key and value, so it drops only this id; a non-success status keeps
        // the entry for the next attempt.
        if (resp.IsSuccessStatusCode) _pendingInvoiceIds.TryRemove(new KeyValuePair<string, string>(payload, requestId));
        return (resp.IsSuccessStatusCode, (int)resp.StatusCode, body);
    }

    public async Task<(bool sent, int parts, string? error)> SendDiagnosticsAsync()
    {
        using var resp = await _http.PostAsync("api/v3/diagnostics/send", content: null).ConfigureAwait(false);
        var body = await resp.Content.ReadAsStringAsync().ConfigureAwait(false);
        // A failed status yields parts 0 and an error such as "HTTP 503"; on success, missing
        // fields fall back to false, 0 and null, though a non-JSON body makes Parse throw.
        if (!resp.IsSuccessStatusCode) return (false, 0, $"HTTP {(int)resp.StatusCode}");
        using var doc = JsonDocument.Parse(body);
        var root = doc.RootElement;
        return (root.TryGetProperty("sent", out var s) && s.ValueKind == JsonValueKind.True,
                root.TryGetProperty("parts", out var p) && p.TryGetInt32(out var parts) ? parts : 0,
                root.TryGetProperty("error", out var e) && e.ValueKind == JsonValueKind.String ? e.GetString() : null);
    }

    public async Task<(bool ok, string message)> ResyncTaxRatesAsync()
    {
        using var resp = await _http.PostAsync("api/v3/tax-rates/resync", content: null).ConfigureAwait(false);
        var msg = (await resp.Content.ReadAsStringAsync().ConfigureAwait(false)).Trim();
        return (resp.IsSuccessStatusCode, msg);
    }

    public async Task<JsonElement> PreviewInvoiceAsync(object request)
    {
        // The body is parsed whatever the status, so an error reply also comes back as a
        // JsonElement; an empty body gives default.
        using var resp = await _http.PostAsJsonAsync("api/v3/invoices/preview", request, Web).ConfigureAwait(false);
        return Parse(await resp.Content.ReadAsStringAsync().ConfigureAwait(false));
    }

    public async Task<JsonElement> RunAuditAsync()
    {
        using var resp = await _http.PostAsync("api/v3/audit/run", content: null).ConfigureAwait(false);
        return Parse(await resp.Content.ReadAsStringAsync().ConfigureAwait(false));
    }

    public async Task<(bool ok, string message)> LocalAuditExportAsync(string path)
    {
        // Only the escaped path string is sent; for example "C:\a b" travels as "C%3A%5Ca%20b",
        // and the service acts on that location.
        using var resp = await _http.PostAsync($"api/v3/audit/local/export?path={Uri.EscapeDataString(path)}", content: null).ConfigureAwait(false);
        var message = (await resp.Content.ReadAsStringAsync().ConfigureAwait(false)).Trim();
        return (resp.IsSuccessStatusCode, message);
    }

    public async Task<(bool ok, string message)> LocalAuditImportAsync(string path)
    {
        using var resp = await _http.PostAsync($"api/v3/audit/local/import?path={Uri.EscapeDataString(path)}", content: null).ConfigureAwait(false);
        var message = (await resp.Content.ReadAsStringAsync().ConfigureAwait(false)).Trim();
        return (resp.IsSuccessStatusCode, message);
    }

    // ---- Administrative rungs 2 & 3 (Appendix B.8) -----------------------

    public Task<JsonElement> GetReportAsync(string kind, DateTime fromUtc, DateTime toUtc)
        => GetJsonAsync($"api/v3/reports/{kind}?from={Uri.EscapeDataString(fromUtc.ToString("o"))}&to={Uri.EscapeDataString(toUtc.ToString("o"))}");

    /// <summary>
    /// GetByteArrayAsync throws on a non-success status instead of returning the error body.
    /// </summary>
    public Task<byte[]> DownloadReportExcelAsync(DateTime fromUtc, DateTime toUtc)
        => _http.GetByteArrayAsync("api/v3/reports/detailed/excel?from=" +
           Uri.EscapeDataString(fromUtc.ToString("o")) + "&to=" + Uri.EscapeDataString(toUtc.ToString("o")));

    public Task<JsonElement> GetInvoiceDetailAsync(string invoiceNumber)
        => GetJsonAsync("api/v3/invoices/detail?number=" + Uri.EscapeDataString(invoiceNumber));

    /// <summary>
    /// The format parameter is added only when non-empty, so null and "" send the same request.
    /// </summary>
    public Task<byte[]> DownloadJournalPdfAsync(string invoiceNumber, string? format = null)
        => _http.GetByteArrayAsync("api/v3/invoices/journal-pdf?number=" + Uri.EscapeDataString(invoiceNumber) +
            (string.IsNullOrEmpty(format) ? string.Empty : "&format=" + Uri.EscapeDataString(format)));

    public Task<JsonElement> GetInvoiceHistoryAsync(DateTime fromUtc, DateTime toUtc, string? uid = null)
        => GetJsonAsync("api/v3/invoices?from=" + Uri.EscapeDataString(fromUtc.ToString("o")) +
                   "&to=" + Uri.EscapeDataString(toUtc.ToString("o")) +
                   (string.IsNullOrEmpty(uid) ? "" : "&uid=" + Uri.EscapeDataString(uid)));

    /// <summary>
    /// uid is the only parameter here, so it opens the query with "?" rather than "&amp;".
    /// </summary>
    public Task<JsonElement> GetAuditStatusAsync(string? uid = null)
        => GetJsonAsync("api/v3/audit/status" + (string.IsNullOrEmpty(uid) ? "" : "?uid=" + Uri.EscapeDataString(uid)));

    public Task<JsonElement> GetAuditHistoryAsync(string? uid = null)
        => GetJsonAsync("api/v3/audit/history" + (string.IsNullOrEmpty(uid) ? "" : "?uid=" + Uri.EscapeDataString(uid)));

    /// <summary>
    /// GetStringAsync throws HttpRequestException on non-success, unlike the POST helpers, which
    /// hand back the body.
    /// </summary>
    private async Task<JsonElement> GetJsonAsync(string path)
        => Parse(await _http.GetStringAsync(path).ConfigureAwait(false));

    /// <summary>
    /// A blank body gives default, whose ValueKind is Undefined, so callers must check ValueKind
    /// before reading properties.
    /// </summary>
    private static JsonElement Parse(string body) =>
        string.IsNullOrWhiteSpace(body) ? default : JsonSerializer.Deserialize<JsonElement>(body);
}
/// <summary>Builds a portable ZIP of the log folder, including its
/// subfolders.</summary>
public static class LogExporter
{
    public static void ZipLogs(string logsDir, string zipPath)
    {
        // ZipArchiveMode.Create opens the file as a new file and fails if one already exists, so
        // the old archive is deleted first.
        if (File.Exists(zipPath)) File.Delete(zipPath);
        using var archive = ZipFile.Open(zipPath, ZipArchiveMode.Create);
        foreach (var file in Directory.EnumerateFiles(logsDir, "*", SearchOption.AllDirectories))
        {
            // Relative names keep the folder layout, so a file at logs\sub\app.log becomes the
            // entry "sub/app.log".
            var relative = Path.GetRelativePath(logsDir, file).Replace(Path.DirectorySeparatorChar, '/');
            using var entry = archive.CreateEntry(relative, CompressionLevel.Optimal).Open();
            // FileShare.ReadWrite allows reading log files that another writer still holds open.
            using var src = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            src.CopyTo(entry);
        }
    }
}
