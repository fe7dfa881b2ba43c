/*
 * Fetches the tax service's public environment configuration, and probes whether the service
 * answers. Each call uses a fresh HTTPS connection whose server certificate is judged by the
 * injected trust policy through ValidateServer. FetchAsync lets HTTP and parse failures reach the
 * caller. ProbeAsync turns network and certificate failures into a false result with a message.
 */
using System.Net;
using System.Net.Http;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Text.Json;
using Microsoft.Extensions.Logging;
using Daltedor.Configuration;
using Daltedor.Security;

namespace Daltedor.Networking;

public sealed class EnvironmentConfigurationClient : IEnvironmentConfigurationClient
{
    /// <summary>
    /// Web defaults match property names case-insensitively, so the payload's casing need not match
    /// the model.
    /// </summary>
    private static readonly JsonSerializerOptions JsonOptions = new(JsonSerializerDefaults.Web);
    private readonly IServerTrustPolicy _trust;
    private readonly ILogger<EnvironmentConfigurationClient> _log;

    public EnvironmentConfigurationClient(IServerTrustPolicy trustPolicy, ILogger<EnvironmentConfigurationClient> logger)
    {
        _trust = trustPolicy;
        _log = logger;
    }

    public async Task<TaxCorePublicConfiguration?> FetchAsync(
        string apiBaseUrl, IReadOnlyList<X509Certificate2> trustedRoots,
        CancellationToken cancellationToken = default)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(apiBaseUrl);
        var baseUri = new Uri(apiBaseUrl.EndsWith('/') ? apiBaseUrl : apiBaseUrl + "/");
        var host = baseUri.Host;
        var requestUri = new Uri(baseUri, "api/v3/configuration");

        // The validation callback captures this call's host and roots. TargetHost also sets the
        // server name sent in the handshake.
        var handler = new SocketsHttpHandler
        {
            SslOptions = new System.Net.Security.SslClientAuthenticationOptions
            {
                TargetHost = host,
                RemoteCertificateValidationCallback = (_, certificate, chain, _) =>
                    ValidateServer(host, certificate, chain, trustedRoots),
            },
        };
        using var http = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(30) };
        using var response = await http.GetAsync(requestUri, cancellationToken).ConfigureAwait(false);
        // Any non-2xx status throws HttpRequestException before the body is read.
        response.EnsureSuccessStatusCode();
        var payload = await response.Content.ReadAsByteArrayAsync(cancellationToken).ConfigureAwait(false);
        var configuration = JsonSerializer.Deserialize<TaxCorePublicConfiguration>(payload, JsonOptions);
        _log.LogInformation("Fetched environment configuration for {Env} from {Uri}", configuration?.EnvironmentName, requestUri);
        return configuration;
    }

    /// <summary>
    /// Uses shorter connect and overall timeouts than FetchAsync, so a dead link is reported
    /// quickly.
    /// </summary>
    public async Task<(bool reachable, string message)> ProbeAsync(
        string apiBaseUrl, IReadOnlyList<X509Certificate2> trustedRoots,
        CancellationToken cancellationToken = default)
    {
        try
        {
            var baseUri = new Uri(apiBaseUrl.EndsWith('/') ? apiBaseUrl : apiBaseUrl + "/");
            var host = baseUri.Host;
            var handler = new SocketsHttpHandler
            {
                SslOptions = new System.Net.Security.SslClientAuthenticationOptions
                {
                    TargetHost = host,
                    RemoteCertificateValidationCallback = (_, certificate, chain, _) =>
                        ValidateServer(host, certificate, chain, trustedRoots),
                },
                ConnectTimeout = TimeSpan.FromSeconds(8),
            };
            using var http = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(12) };
            // Tries the newer path first, then the older one. A 2xx means reachable, a 404 moves
            // on to the next path, and any other status ends the probe. For example, 404 then 500
            // yields the HTTP 500 message.
            foreach (var path in new[] { "api/v3/configuration", "api/Configuration/GetConfiguration" })
            {
                using var response = await http.GetAsync(new Uri(baseUri, path), cancellationToken).ConfigureAwait(false);
                if (response.IsSuccessStatusCode)
                {
                    return (true, "FRCS answered");
                }
                if (response.StatusCode != System.Net.HttpStatusCode.NotFound)
                {
                    return (false, $"FRCS answered with an error (HTTP {(int)response.StatusCode})");
                }
            }
            // Reached only when both paths returned 404.
            return (false, "FRCS answered with an error (HTTP 404)");
        }
        catch (HttpRequestException ex) when (ex.InnerException is AuthenticationException)
        {
            // A certificate rejected by ValidateServer surfaces as an HttpRequestException
            // wrapping an AuthenticationException. This filter must come before the general one,
            // which would also match.
            return (false, "FRCS's certificate could not be verified");
        }
        catch (Exception ex) when (ex is HttpRequestException or TaskCanceledException or System.Net.Sockets.SocketException)
        {
            _log.LogDebug(ex, "FRCS reachability probe failed.");
            // TaskCanceledException covers both the 12-second timeout and caller cancellation.
            // Exception types not listed here propagate.
            return (false, "Can't reach FRCS (no internet or blocked)");
        }
    }

    /// <summary>
    /// Chain element 0 is the leaf itself, so copying from index 1 passes only the other
    /// certificates the platform assembled, as intermediates.
    /// </summary>
    private bool ValidateServer(string host, X509Certificate? certificate, X509Chain? chain, IReadOnlyList<X509Certificate2> roots)
    {
        if (certificate is null)
        {
            return false;
        }
        using var leaf = X509CertificateLoader.LoadCertificate(certificate.GetRawCertData());
        var intermediates = new List<X509Certificate2>();
        if (chain is not null)
        {
            for (var i = 1; i < chain.ChainElements.Count; i++)
            {
                intermediates.Add(chain.ChainElements[i].Certificate);
            }
        }
        // With caller-supplied roots, the policy anchors to them alone with no extra
        // intermediates. An empty list falls back to the policy's default evaluation.
        return roots.Count > 0
            ? _trust.EvaluateWithAnchors(host, leaf, intermediates, roots, Array.Empty<X509Certificate2>()).Trusted
            : _trust.Evaluate(host, leaf, intermediates).Trusted;
    }
}
