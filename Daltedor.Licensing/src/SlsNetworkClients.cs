/*
 * Wraps one injected HttpClient to call the licence server's JSON endpoints and turns every reply
 * into a result value instead of an exception. Activate, register, renew and account activation
 * each build a snake_case body and pass it to PostActivation, which adds optional bearer and
 * device-key headers and reads the token, key, tier or an error message from the reply.
 * Deactivation, alerts, turnover reporting and seat listing post or get directly, and each one
 * absorbs failures in its own way. The static Get, Dec and ExtractMessage helpers read JSON fields
 * leniently, so a missing or wrongly typed field becomes null or zero rather than an error.
 */
using System.Net;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json;

namespace Daltedor.Licensing;

/// <summary>The turnover figures the server filed for one TIN/year.</summary>
public sealed record SlsTurnover(
    string Tin, int Year, decimal DeviceSales, decimal DeviceRefunds, decimal TotalNet);

/// <summary>A licence's activation state — the machines holding seats.</summary>
public sealed record SlsActivations(bool Ok, int SeatLimit, int SeatsInUse, IReadOnlyList<SlsSeat> Seats, string? Error);

/// <summary>Thin HTTP client for the DALTEDOR Licence Server.</summary>
public sealed class SlsClient
{
    /// <summary>
    /// Sends only key, fingerprint and label, with no card, bearer or device-key header; failures
    /// come back inside the returned result.
    /// </summary>
    public Task<SlsActivation> ActivateAsync(string licenseKey, string fingerprint,
        string label, CancellationToken ct = default)
        => PostActivation("api/v1/activate", new Dictionary<string, object?>
        {
            ["license_key"] = licenseKey,
            ["device_fingerprint"] = fingerprint,
            ["label"] = label,
        }, bearer: null, ct);

    /// <summary>
    /// The deviceKey, when given, travels as an X-Device-Key header rather than in the body, and
    /// the card is added only when WithCard accepts it.
    /// </summary>
    public Task<SlsActivation> RegisterFreeAsync(string productKey, string fingerprint,
        string label, string appVersion, string? deviceKey, CancellationToken ct = default,
        CardIdentity? card = null)
        => PostActivation("api/v1/register", WithCard(new Dictionary<string, object?>
        {
            ["product"] = productKey,
            ["device_fingerprint"] = fingerprint,
            ["label"] = label,
            ["app_version"] = appVersion,
        }, card), bearer: null, ct, deviceKey);

    /// <summary>
    /// POST /api/v1/renew over the same channel as activate/register. The optional
    /// <paramref name="card"/> identity rides along when it carries a TIN.
    /// </summary>
    public Task<SlsActivation> RenewAsync(string licenseKey, string fingerprint,
        CancellationToken ct = default, CardIdentity? card = null) => PostActivation(
        "api/v1/renew",
        WithCard(new Dictionary<string, object?>
        {
            ["license_key"] = licenseKey,
            ["device_fingerprint"] = fingerprint,
        }, card),
        bearer: null, ct);

    /// <summary>
    /// Attaches the card identity when <paramref name="card"/> is present and carries
    /// a TIN; otherwise the body is left unchanged.
    /// </summary>
    private static Dictionary<string, object?> WithCard(
        Dictionary<string, object?> body, CardIdentity? card)
    {
        // A TIN that is blank or the single dash counts as no identity, so no card field is sent.
        if (card is not null && !string.IsNullOrWhiteSpace(card.Tin) && card.Tin != "—")
            body["card"] = card.ToPayload();
        return body;
    }

    /// <summary>
    /// Reports success only for a 2xx status; any exception, including cancellation, yields false,
    /// so the caller cannot tell a network failure from a refusal.
    /// </summary>
    public async Task<bool> DeactivateAsync(string licenseKey, string fingerprint,
        CancellationToken ct = default)
    {
        try
        {
            using var res = await _http.PostAsJsonAsync("api/v1/deactivate", new Dictionary<string, object?>
            {
                ["license_key"] = licenseKey,
                ["device_fingerprint"] = fingerprint,
            }, Json, ct);
            return res.IsSuccessStatusCode;
        }
        catch
        {
            return false;
        }
    }

    public Task<SlsActivation> ActivateWithAccountAsync(string bearerToken,
        string productKey, string fingerprint, string label,
        CancellationToken ct = default)
        => PostActivation("api/v1/activate-with-account", new Dictionary<string, object?>
        {
            ["product_key"] = productKey,
            ["device_fingerprint"] = fingerprint,
            ["label"] = label,
        }, bearerToken, ct);

    // POST /api/v1/alerts — the licence server's alert intake.
    // Best-effort: never throws, never blocks the caller.
    public async Task NotifyAsync(string licenseKey, string fingerprint, string eventType,
        string severity, string message, string? adminEmail, CancellationToken ct = default)
    {
        // The response is disposed unread, so a server rejection is as silent as a network error.
        try
        {
            using var res = await _http.PostAsJsonAsync("api/v1/alerts",
                new Dictionary<string, object?>
                {
                    ["license_key"] = licenseKey,
                    ["device_fingerprint"] = fingerprint,
                    ["event_type"] = eventType,
                    ["severity"] = severity,
                    ["message"] = message,
                    ["admin_email"] = adminEmail,
                }, Json, ct);
        }
        catch { /* best-effort */ }
    }

    // POST /api/v1/turnover — reports the per-TIN/year figures and returns the totals
    // the licence server filed. Returns null on failure instead of throwing; reporting
    // is best-effort.
    public async Task<IReadOnlyList<SlsTurnover>?> ReportTurnoverAsync(string fingerprint,
        string machine, string appVersion, string? licenseKey,
        IEnumerable<(string Tin, int Year, decimal DeviceSales, decimal DeviceRefunds)> entries,
        CancellationToken ct = default)
    {
        // Only a cancellation requested through ct escapes; every other failure, including a
        // timeout cancellation, returns null.
        try
        {
            // The entries are turned into an array while the body is built, so a lazy sequence is
            // enumerated exactly once.
            using var resp = await _http.PostAsJsonAsync("api/v1/turnover",
                new Dictionary<string, object?>
                {
                    ["device_fingerprint"] = fingerprint,
                    ["machine"] = machine,
                    ["app_version"] = appVersion,
                    ["license_key"] = licenseKey,
                    ["entries"] = entries.Select(e => new
                    {
                        tin = e.Tin,
                        year = e.Year,
                        sales = e.DeviceSales,
                        refunds = e.DeviceRefunds,
                    }).ToArray(),
                }, Json, ct);
            if (!resp.IsSuccessStatusCode) return null;

            using var doc = JsonDocument.Parse(await resp.Content.ReadAsStringAsync(ct));
            // A 2xx reply without an entries array is treated like a failure and yields null, not
            // an empty list.
            if (!doc.RootElement.TryGetProperty("entries", out var arr)
                || arr.ValueKind != JsonValueKind.Array) return null;
            // Rows without a string tin or an integer year above zero are dropped; for example, a
            // year sent as a JSON string gets Year 0 and is filtered out, while missing or
            // non-numeric amounts become 0.
            return arr.EnumerateArray().Select(e => new SlsTurnover(
                Tin: Get(e, "tin") ?? string.Empty,
                Year: e.TryGetProperty("year", out var y) && y.ValueKind == JsonValueKind.Number && y.TryGetInt32(out var yi) ? yi : 0,
                DeviceSales: Dec(e, "device_sales"),
                DeviceRefunds: Dec(e, "device_refunds"),
                TotalNet: Dec(e, "total_net")))
                .Where(t => t.Tin.Length > 0 && t.Year > 0)
                .ToArray();
        }
        catch (Exception ex) when (ex is not OperationCanceledException || !ct.IsCancellationRequested) { return null; }
    }

    /// <summary>
    /// Only a JSON number that fits a decimal counts; a string such as "12.50" or a JSON null
    /// yields 0m.
    /// </summary>
    private static decimal Dec(JsonElement e, string prop)
        => e.TryGetProperty(prop, out var v) && v.ValueKind == JsonValueKind.Number
           && v.TryGetDecimal(out var d) ? d : 0m;

    // GET /api/v1/activations — the licence's seats + how many are in use. Never throws.
    public async Task<SlsActivations> ListActivationsAsync(string licenseKey,
        CancellationToken ct = default)
    {
        // Unlike ReportTurnoverAsync, even caller cancellation is caught and returned as Ok false
        // with the exception message.
        try
        {
            // The key is escaped so characters such as + or & survive in the query string.
            using var resp = await _http.GetAsync(
                "api/v1/activations?license_key=" + Uri.EscapeDataString(licenseKey), ct);
            var body = await resp.Content.ReadAsStringAsync(ct);
            // A non-2xx reply gives Ok false with the server's message, falling back to the reason
            // phrase.
            if (!resp.IsSuccessStatusCode)
                return new SlsActivations(false, 0, 0, Array.Empty<SlsSeat>(),
                    ExtractMessage(body) ?? resp.ReasonPhrase);

            using var doc = JsonDocument.Parse(body);
            var root = doc.RootElement;
            // A missing activations array gives no seats; a seat with a missing or unparsable
            // last_checked_in_at gets a null time, and a missing fingerprint becomes empty.
            var seats = root.TryGetProperty("activations", out var arr) && arr.ValueKind == JsonValueKind.Array
                ? arr.EnumerateArray().Select(a => new SlsSeat(
                    Label: Get(a, "label"),
                    DeviceFingerprint: Get(a, "device_fingerprint") ?? string.Empty,
                    LastCheckedInAt: a.TryGetProperty("last_checked_in_at", out var lc)
                        && lc.ValueKind == JsonValueKind.String
                        && DateTimeOffset.TryParse(lc.GetString(), out var ts) ? ts : null))
                    .ToArray()
                : Array.Empty<SlsSeat>();
            // When seats_in_use is absent the number of listed seats is used, so three activations
            // and no count give SeatsInUse 3; a missing seat_limit becomes 0.
            return new SlsActivations(
                Ok: true,
                SeatLimit: root.TryGetProperty("seat_limit", out var sl) && sl.ValueKind == JsonValueKind.Number && sl.TryGetInt32(out var s) ? s : 0,
                SeatsInUse: root.TryGetProperty("seats_in_use", out var siu) && siu.ValueKind == JsonValueKind.Number && siu.TryGetInt32(out var n) ? n : seats.Length,
                Seats: seats,
                Error: null);
        }
        catch (Exception ex) { return new SlsActivations(false, 0, 0, Array.Empty<SlsSeat>(), ex.Message); }
    }

    /// <summary>
    /// StatusCode is the HTTP code whenever a reply arrived and 0 when the call threw, which covers
    /// network failure, cancellation or a success body that isn't JSON.
    /// </summary>
    private async Task<SlsActivation> PostActivation(string path, object body, string? bearer,
        CancellationToken ct, string? deviceKey = null)
    {
        try
        {
            // A fresh request message per call lets the headers be set for this request only,
            // leaving the shared client's default headers untouched.
            using var request = new HttpRequestMessage(HttpMethod.Post, path)
            {
                Content = JsonContent.Create(body, options: Json),
            };
            if (bearer is not null)
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", bearer);
            if (deviceKey is not null)
                request.Headers.Add("X-Device-Key", deviceKey);

            using var resp = await _http.SendAsync(request, ct);
            // The body is read before the status check so that error replies can still yield a
            // message and key.
            var body2 = await resp.Content.ReadAsStringAsync(ct);
            if (!resp.IsSuccessStatusCode)
            {
                // An error body may carry the licence_key; it is passed on to the caller.
                string? licCap = null;
                // An error body that isn't JSON leaves licCap null, but the status and message are
                // still returned.
                try { using var docCap = JsonDocument.Parse(body2); licCap = Get(docCap.RootElement, "license_key"); }
                catch { /* best-effort */ }
                // For example, a 409 reply of {"message":"seat limit reached","license_key":"K1"}
                // returns Ok false, StatusCode 409, LicenseKey K1 and Error "seat limit reached".
                return new SlsActivation(false, (int)resp.StatusCode, null, licCap, null,
                    ExtractMessage(body2) ?? resp.ReasonPhrase);
            }

            using var doc = JsonDocument.Parse(body2);
            var root = doc.RootElement;
            return new SlsActivation(
                Ok: true,
                Status: (int)resp.StatusCode,
                Token: Get(root, "token"),
                LicenseKey: Get(root, "license_key"),
                Tier: Get(root, "tier"),
                Error: null);
        }
        catch (Exception ex)
        {
            return new SlsActivation(false, 0, null, null, null, ex.Message);
        }
    }

    /// <summary>
    /// Missing or non-string values, including JSON null and numbers, give null.
    /// </summary>
    private static string? Get(JsonElement e, string prop)
        => e.TryGetProperty(prop, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : null;

    private static string? ExtractMessage(string body)
    {
        try
        {
            using var doc = JsonDocument.Parse(body);
            // A message that exists but isn't a string makes GetString throw, which the catch
            // turns into null, as it does for a non-JSON body.
            return doc.RootElement.TryGetProperty("message", out var m) ? m.GetString() : null;
        }
        catch { return null; }
    }

    private readonly HttpClient _http;
    /// <summary>
    /// The Web defaults apply camelCase to typed members but not to dictionary keys, so the
    /// snake_case keys and the lowercase anonymous members go out unchanged.
    /// </summary>
    private static readonly JsonSerializerOptions Json = new(JsonSerializerDefaults.Web);

    /// <summary>
    /// Every path is relative, so the client needs a BaseAddress; without one each call fails and
    /// returns its failure value.
    /// </summary>
    public SlsClient(HttpClient http) => _http = http;
}
