/*
 * Runs a browser sign-in using the authorization-code flow with PKCE and returns the access token
 * from the token endpoint. SignInAsync drives the whole path: it makes the verifier, challenge and
 * state, binds a loopback port, resolves the authorize and token URLs through DiscoverAsync, opens
 * the browser and waits in WaitForCallbackAsync for the redirect. The returned code, state and
 * issuer are checked before ExchangeCodeAsync posts the code together with the verifier.
 * Discovered endpoints are cached on the instance behind a semaphore, so later sign-ins reuse
 * them, and the listener is stopped in a finally whatever the outcome.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace Daltedor.Licensing;

/// <summary>
/// OIDC client configuration.
/// </summary>
/// <param name="Issuer">Base URL of the identity provider — used to discover the authorize/token URLs.</param>
/// <param name="ClientId">The public OAuth client registered with the identity provider.</param>
/// <param name="RedirectPorts">Loopback ports to try; the first free one is used for the callback.</param>
/// <param name="Scope">OAuth scopes. We only need identity; no API scopes for activation.</param>
/// <param name="AllowInsecureTls">Dev only — accept the SSL-inspection proxy's cert. Off in production.</param>
public sealed record OidcConfig(
    string Issuer,
    string ClientId,
    IReadOnlyList<int> RedirectPorts,
    string Scope = "openid profile email",
    bool AllowInsecureTls = false);

/// <summary>Result of a sign-in attempt.</summary>
public sealed record SignInResult(bool Ok, string? AccessToken, string? Error)
{
    /// <summary>
    /// Ok false with both token and error null marks a caller cancel, so callers can tell it apart
    /// from a failure, which always carries a message.
    /// </summary>
    public static SignInResult Cancelled() => new(false, null, null);
    public static SignInResult Fail(string error) => new(false, null, error);
    public static SignInResult Success(string token) => new(true, token, null);
}

/// <summary>
/// Signs the user in against the identity provider using the OAuth2 authorization-code
/// flow with PKCE and a loopback redirect. Returns the access token for the caller to use.
///
/// Why loopback (RFC 8252): there's no fixed web callback URL for a desktop/CLI app, so the app
/// listens on 127.0.0.1 and lets the browser redirect back there with the code. No client secret
/// is involved — PKCE makes a public client safe — so no secret ever ships in the binary.
/// </summary>
public sealed class DefyAccountSignIn
{
    private readonly OidcConfig _config;
    /// <summary>
    /// Null until the first DiscoverAsync finishes, then reused by every later sign-in on this
    /// instance.
    /// </summary>
    private Endpoints? _endpoints;
    /// <summary>
    /// Single-permit gate so that concurrent sign-ins on one instance run discovery only once.
    /// </summary>
    private readonly SemaphoreSlim _discoveryLock = new(1, 1);

    public DefyAccountSignIn(OidcConfig config)
    {
        _config = config;
    }

    /// <summary>How long to wait for the user to finish signing in. Default 5 minutes.</summary>
    public TimeSpan Timeout { get; init; } = TimeSpan.FromMinutes(5);

    /// <summary>
    /// Returns Success with the token or Fail with a user-facing message. Cancelled comes only from
    /// a caller cancel during the callback wait.
    /// </summary>
    public async Task<SignInResult> SignInAsync(CancellationToken ct = default)
    {
        // PKCE pair.
        var verifier  = Base64Url(RandomNumberGenerator.GetBytes(32));
        // The challenge is the SHA-256 of the verifier's ASCII text, base64url-encoded. Only the
        // verifier, sent later with the code, proves this run began the flow. 32 random bytes give
        // a 43-character verifier.
        var challenge = Base64Url(SHA256.HashData(Encoding.ASCII.GetBytes(verifier)));
        // 16 random bytes become 22 characters (24 in base64 minus the two '=' padding
        // characters). The callback must return exactly this value.
        var state     = Base64Url(RandomNumberGenerator.GetBytes(16));

        // Bind the first free loopback port.
        TcpListener? listener = null;
        // Stays 0 only when no port was bound, and that case returns before port is read.
        var port = 0;
        // Ports are tried in configured order. An empty list, or one where every port is taken,
        // leaves listener null and ends in the Fail below.
        foreach (var p in _config.RedirectPorts)
        {
            try
            {
                var l = new TcpListener(IPAddress.Loopback, p);
                // Start throws SocketException when the port is taken, which moves on to the next
                // entry. Other exceptions propagate.
                l.Start();
                listener = l;
                port = p;
                break;
            }
            catch (SocketException)
            {
                // Port in use — try the next one.
            }
        }
        if (listener is null)
            return SignInResult.Fail("Couldn't open a local port to complete sign-in. Close other apps and try again.");

        try
        {
            // The token request must repeat this exact redirect URI, so it is built once and
            // passed to ExchangeCodeAsync.
            var redirectUri = $"http://127.0.0.1:{port}/callback";

            // One client per sign-in, disposed when the method returns.
            using var http = CreateHttpClient();

            // Discover endpoints once (cached).
            var ep = await DiscoverAsync(http, ct);

            // Hand off to the browser.
            var authUrl =
                $"{ep.Authorization}?response_type=code" +
                $"&client_id={Uri.EscapeDataString(_config.ClientId)}" +
                $"&redirect_uri={Uri.EscapeDataString(redirectUri)}" +
                $"&scope={Uri.EscapeDataString(_config.Scope)}" +
                $"&code_challenge={challenge}&code_challenge_method=S256" +
                $"&state={state}";
            // Launch failures are swallowed, so without a browser the attempt ends only through
            // the timeout or a caller cancel.
            OpenBrowser(authUrl);

            // Wait for the redirect carrying ?code (or ?error).
            // The timeout gets its own linked source, so expiry can be told apart from the caller cancelling.
            using var timeoutCts = CancellationTokenSource.CreateLinkedTokenSource(ct);
            // Example: with the default five minutes and no redirect, the linked token cancels
            // while ct is still uncancelled, so the first catch below reports a timeout rather
            // than a cancel.
            timeoutCts.CancelAfter(Timeout);
            string? code, returnedState, error, iss;
            try
            {
                (code, returnedState, error, iss) = await WaitForCallbackAsync(listener, timeoutCts.Token);
            }
            catch (OperationCanceledException) when (!ct.IsCancellationRequested)
            {
                // The wait expired before the browser redirected back — not a cancel from the caller.
                // Tell the user how to recover.
                return SignInResult.Fail(
                    "Sign-in timed out. If you tried before, close any earlier \"Authorize XPOS ESDC\" " +
                    "browser tabs first, then try again in a fresh one.");
            }
            catch (OperationCanceledException)
            {
                return SignInResult.Cancelled();
            }

            // An error parameter takes precedence over any code in the same redirect.
            if (error is not null)
                return SignInResult.Fail(FriendlyOauthError(error));

            // CSRF binding: the provider returns the exact state we sent. Reject anything that doesn't
            // match — otherwise an attacker could redirect a code from their own sign-in into ours.
            if (code is null || !FixedTimeEquals(returnedState, state))
                return SignInResult.Fail("Sign-in response didn't validate. Please try again.");

            // Some providers carry the issuer on the redirect as `iss` (OAuth
            // Issuer-Identification). If they do and it doesn't match our configured issuer, the
            // authorization server answering isn't the one we asked.
            if (!string.IsNullOrEmpty(iss) &&
                !string.Equals(iss.TrimEnd('/'), _config.Issuer.TrimEnd('/'), StringComparison.OrdinalIgnoreCase))
                return SignInResult.Fail("Sign-in response came from an unexpected provider.");

            // Passes the caller's ct rather than the timeout token, so the exchange is not bound
            // to the wait's deadline.
            return await ExchangeCodeAsync(http, ep.Token, code, verifier, redirectUri, ct);
        }
        finally
        {
            // Runs on every path after a port was bound, including timeouts, failures and thrown
            // exceptions, which frees the port for the next attempt.
            listener.Stop();
        }
    }

    // ──────────────────────── discovery ────────────────────────

    private async Task<Endpoints> DiscoverAsync(HttpClient http, CancellationToken ct)
    {
        // Lock-free fast path. The second check after acquiring the lock stops two concurrent
        // callers from both fetching.
        if (_endpoints is not null) return _endpoints;
        await _discoveryLock.WaitAsync(ct);
        try
        {
            if (_endpoints is not null) return _endpoints;

            // An issuer ending in '/' still yields a single slash before the well-known path and
            // the fallback paths.
            var issuer = _config.Issuer.TrimEnd('/');
            try
            {
                // Any failure here (network, non-success status, unparsable JSON) uses the
                // fallback for this attempt only, so a later sign-in retries discovery.
                var json = await http.GetStringAsync($"{issuer}/.well-known/openid-configuration", ct);
                using var doc = JsonDocument.Parse(json);
                var authZ = doc.RootElement.TryGetProperty("authorization_endpoint", out var a) ? a.GetString() : null;
                var tok   = doc.RootElement.TryGetProperty("token_endpoint", out var t) ? t.GetString() : null;
                // Both endpoints must be non-empty. If only one is present, both URLs fall back to
                // the conventional paths.
                if (!string.IsNullOrEmpty(authZ) && !string.IsNullOrEmpty(tok))
                    return _endpoints = new Endpoints(authZ, tok);
            }
            catch (OperationCanceledException) when (ct.IsCancellationRequested)
            {
                throw;
            }
            catch
            {
                // Use the conventional paths for this attempt without caching them.
                return new Endpoints($"{issuer}/oauth/authorize", $"{issuer}/oauth/token");
            }

            // Discovery incomplete — fall back to the conventional paths.
            return _endpoints = new Endpoints($"{issuer}/oauth/authorize", $"{issuer}/oauth/token");
        }
        finally
        {
            _discoveryLock.Release();
        }
    }

    private HttpClient CreateHttpClient()
    {
        var handler = new HttpClientHandler();
        if (_config.AllowInsecureTls)
            handler.ServerCertificateCustomValidationCallback = HttpClientHandler.DangerousAcceptAnyServerCertificateValidator;

        // Caps each HTTP call at 30 seconds. The browser wait is governed separately by Timeout.
        return new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(30) };
    }

    // ──────────────────────── loopback listener ────────────────────────

    /// <summary>
    /// Accepts connections until one carries a query string (the OAuth callback, ?code= / ?error=).
    ///
    /// Loops rather than handling just the first connection: browser probes and prefetches can
    /// connect to the loopback port without sending the callback. Every stray request is
    /// answered with 404 and closed, a connection that sends nothing is left waiting while the
    /// others are read, and we keep listening until the real callback arrives.
    /// </summary>
    private static async Task<(string? code, string? state, string? error, string? iss)> WaitForCallbackAsync(
        TcpListener listener, CancellationToken ct)
    {
        // Every accepted connection is read at once, so a silent one can't hold up the callback
        // that arrives on another, and none is dropped before it has sent its request.
        var reads = new Dictionary<Task<int>, (TcpClient client, byte[] buffer)>();
        var accept = listener.AcceptTcpClientAsync(ct).AsTask();
        try
        {
            while (true)
            {
                var done = await Task.WhenAny(reads.Keys.Append<Task>(accept));
                if (done == accept)
                {
                    var accepted = await accept;
                    // Only the request line is needed, so a single read into a fixed buffer is parsed
                    // and the rest of the request is ignored.
                    var buf = new byte[8192];
                    reads.Add(accepted.GetStream().ReadAsync(buf, ct).AsTask(), (accepted, buf));
                    accept = listener.AcceptTcpClientAsync(ct).AsTask();
                    continue;
                }
                var readTask = (Task<int>)done;
                var (readClient, buffer) = reads[readTask];
                reads.Remove(readTask);
                using var client = readClient;
                using var stream = client.GetStream();
                // A connection reset before it sent anything is a stray one too.
                if (readTask.IsFaulted) continue;
                var read = await readTask;
                var requestText = Encoding.ASCII.GetString(buffer, 0, read);

                // First request line: "GET /callback?code=...&state=... HTTP/1.1"
                var requestLine = requestText.Split('\r', '\n')[0];
                // Example: 'GET /callback?code=abc&state=xyz HTTP/1.1' splits into three parts, with
                // the target in parts[1].
                var parts = requestLine.Split(' ');

                string? code = null, state = null, error = null, iss = null;
                var hasQuery = false;
                if (parts.Length >= 2)
                {
                    var pathAndQuery = parts[1];
                    // The path itself is not checked: any target containing '?' counts as the
                    // callback.
                    var q = pathAndQuery.IndexOf('?');
                    if (q >= 0)
                    {
                        hasQuery = true;
                        foreach (var pair in pathAndQuery[(q + 1)..].Split('&'))
                        {
                            var eq = pair.IndexOf('=');
                            // Pairs without '=' are skipped and unknown keys are ignored. A repeated
                            // key keeps its last value.
                            if (eq < 0) continue;
                            var k = pair[..eq];
                            // Values are unescaped but keys are not. '+' is left as is rather than
                            // turned into a space.
                            var v = Uri.UnescapeDataString(pair[(eq + 1)..]);
                            switch (k)
                            {
                                case "code":  code  = v; break;
                                case "state": state = v; break;
                                case "error": error = v; break;
                                case "iss":   iss   = v; break; // RFC 9207 issuer identification
                            }
                        }
                    }
                }

                // Only chooses which page the browser shows. SignInAsync runs its own checks on the
                // returned values.
                var ok = error is null && code is not null;
                var body = hasQuery
                    ? BuildResponsePage(ok)
                    : "Not Found";
                // Stray requests without a query get 404, so only the real callback shows a result
                // page.
                var statusLine = hasQuery ? "200 OK" : "404 Not Found";
                // Content-Length counts UTF-8 bytes rather than characters, because the body is sent
                // encoded as UTF-8.
                var response =
                    $"HTTP/1.1 {statusLine}\r\nContent-Type: text/html; charset=utf-8\r\n" +
                    $"Content-Length: {Encoding.UTF8.GetByteCount(body)}\r\nConnection: close\r\n\r\n" +
                    body;
                try
                {
                    // Write failures are swallowed so that a closed tab doesn't lose a callback that
                    // was already parsed.
                    await stream.WriteAsync(Encoding.UTF8.GetBytes(response), ct);
                    await stream.FlushAsync(ct);
                }
                catch
                {
                    // Caller hung up — nothing to do.
                }

                // A bare probe / stray request carries no query, so keep waiting for the real callback.
                // Answered above + closed when `using` disposes the stream.
                if (!hasQuery) continue;

                // Returns the first request with a query, even one carrying neither code nor error.
                // SignInAsync then rejects it because code is null.
                return (code, state, error, iss);
            }
        }
        finally
        {
            foreach (var (waiting, _) in reads.Values) waiting.Dispose();
        }
    }

    private async Task<SignInResult> ExchangeCodeAsync(
        HttpClient http, string tokenEndpoint, string code, string verifier,
        string redirectUri, CancellationToken ct)
    {
        // Public client: no client_secret. code_verifier binds this exchange to the PKCE challenge
        // we sent, so an intercepted code is useless on its own.
        using var form = new FormUrlEncodedContent(new Dictionary<string, string>
        {
            ["grant_type"]    = "authorization_code",
            ["client_id"]     = _config.ClientId,
            ["redirect_uri"]  = redirectUri,
            ["code_verifier"] = verifier,
            ["code"]          = code,
        });

        HttpResponseMessage resp;
        try
        {
            // Network errors, and a cancel of ct during the post, become a Fail carrying the
            // exception message instead of propagating.
            resp = await http.PostAsync(tokenEndpoint, form, ct);
        }
        catch (Exception ex)
        {
            return SignInResult.Fail("Couldn't reach Harborline Accounts: " + ex.Message);
        }

        var body = await resp.Content.ReadAsStringAsync(ct);
        // Only the status code is reported. The body read above is not shown on failure.
        if (!resp.IsSuccessStatusCode)
            return SignInResult.Fail($"Token exchange failed ({(int)resp.StatusCode}).");

        try
        {
            using var doc = JsonDocument.Parse(body);
            // A missing or empty access_token ends at the generic failure below, as does a body
            // that isn't JSON.
            if (doc.RootElement.TryGetProperty("access_token", out var tok) &&
                tok.GetString() is { Length: > 0 } accessToken)
            {
                return SignInResult.Success(accessToken);
            }
        }
        catch (JsonException)
        {
            // fall through
        }

        return SignInResult.Fail("Harborline Accounts returned an unexpected response.");
    }

    // ──────────────────────── helpers ────────────────────────

    private static void OpenBrowser(string url)
    {
        try
        {
            // UseShellExecute hands the URL to the operating system, which opens it in the default
            // browser.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(url) { UseShellExecute = true });
        }
        catch
        {
            // Opening the browser failed; the wait times out.
        }
    }

    /// <summary>
    /// Only access_denied gets its own wording. Any other provider code is shown raw inside the
    /// generic message.
    /// </summary>
    private static string FriendlyOauthError(string error) => error switch
    {
        "access_denied" => "Sign-in was declined.",
        _ => "Sign-in failed (" + error + ").",
    };

    /// <summary>
    /// A null on either side fails. Otherwise the bytes are compared with
    /// CryptographicOperations.FixedTimeEquals, so for equal-length inputs the time taken doesn't
    /// depend on where they differ.
    /// </summary>
    private static bool FixedTimeEquals(string? a, string? b)
    {
        if (a is null || b is null) return false;
        return CryptographicOperations.FixedTimeEquals(Encoding.UTF8.GetBytes(a), Encoding.UTF8.GetBytes(b));
    }

    /// <summary>
    /// Only the two fixed messages chosen by ok are inserted, and nothing from the request reaches
    /// the page.
    /// </summary>
    private static string BuildResponsePage(bool ok)
    {
        var title = ok ? "Signed in to XPOS ESDC" : "Sign-in didn't complete";
        var sub = ok ? "You can close this tab and return to the app." : "Please return to the app and try again.";
        return "<!doctype html><html><head><meta charset=\"utf-8\"><title>XPOS ESDC</title></head>\r\n" +
               "<body style=\"margin:0;font-family:Segoe UI,system-ui,sans-serif;background:#0f172a;color:#e2e8f0;\r\n" +
               "display:flex;align-items:center;justify-content:center;height:100vh\">\r\n" +
               "<div style=\"text-align:center;max-width:420px;padding:32px\">\r\n" +
               $"<h2 style=\"margin:0 0 8px;font-weight:600\">{title}</h2>\r\n" +
               $"<p style=\"margin:0;color:#94a3b8\">{sub}</p></div></body></html>";
    }

    /// <summary>
    /// Base64url without padding: '+' and '/' become '-' and '_', and trailing '=' is dropped. This
    /// lets the values go into the query string unescaped.
    /// </summary>
    private static string Base64Url(byte[] data) =>
        Convert.ToBase64String(data).TrimEnd('=').Replace('+', '-').Replace('/', '_');

    /// <summary>
    /// The authorize and token URLs cached together by DiscoverAsync.
    /// </summary>
    private sealed record Endpoints(string Authorization, string Token);
}
