/*
 * Calls the tax service's API. Each path is resolved against the TaxCore endpoint at call time
 * (the endpoint can change when a card is read), and each request carries the token the token
 * provider holds at that moment. Bodies and answers are JSON with web defaults (camelCase out,
 * any casing in). The HttpClient comes from AddDaltedorNetworking, whose handler judges the server
 * certificate by the trust policy.
 */
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json;
using Microsoft.Extensions.Logging;
using Daltedor.Configuration;

namespace Daltedor.Networking;

/// <summary>
/// Holds no per-request state of its own: the base URI and the token are read again inside
/// SendAsync on every call, so a new endpoint or token takes effect on the next request without
/// rebuilding the client.
/// </summary>
public sealed class DaltedorApiClient : IDaltedorApiClient
{
    /// <summary>
    /// Static, so one options instance and its metadata cache serve every call and every instance
    /// of the client.
    /// </summary>
    private static readonly JsonSerializerOptions Json = new(JsonSerializerDefaults.Web);
    private readonly HttpClient _http;
    private readonly ITaxCoreTokenProvider _tokens;
    private readonly ITaxCoreEndpoint _endpoint;
    private readonly ILogger<DaltedorApiClient> _log;

    public DaltedorApiClient(HttpClient http, ITaxCoreTokenProvider tokens, ITaxCoreEndpoint endpoint, ILogger<DaltedorApiClient> logger)
    {
        _http = http;
        _tokens = tokens;
        _endpoint = endpoint;
        _log = logger;
    }

    /// <summary>
    /// The response is disposed when this method returns, so the body has to be read and
    /// deserialized here before returning; ReadAsync throws for a non-2xx status.
    /// </summary>
    public async Task<T?> GetAsync<T>(string path, CancellationToken cancellationToken = default)
    {
        using var response = await SendAsync(HttpMethod.Get, path, null, cancellationToken).ConfigureAwait(false);
        return await ReadAsync<T>(response, cancellationToken).ConfigureAwait(false);
    }

    public async Task<TResponse?> PutAsync<TRequest, TResponse>(string path, TRequest body, CancellationToken cancellationToken = default)
    {
        using var response = await SendAsync(HttpMethod.Put, path, JsonContent.Create(body, options: Json), cancellationToken).ConfigureAwait(false);
        return await ReadAsync<TResponse>(response, cancellationToken).ConfigureAwait(false);
    }

    public async Task<TResponse?> PostAsync<TRequest, TResponse>(string path, TRequest body, CancellationToken cancellationToken = default)
    {
        using var response = await SendAsync(HttpMethod.Post, path, JsonContent.Create(body, options: Json), cancellationToken).ConfigureAwait(false);
        return await ReadAsync<TResponse>(response, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// Never reads the body. A non-2xx status gives false instead of an exception, although
    /// SendAsync has already logged it. Transport failures and cancellation still throw from
    /// HttpClient.
    /// </summary>
    public async Task<bool> PostAsync<TRequest>(string path, TRequest body, CancellationToken cancellationToken = default)
    {
        using var response = await SendAsync(HttpMethod.Post, path, JsonContent.Create(body, options: Json), cancellationToken).ConfigureAwait(false);
        return response.IsSuccessStatusCode;
    }

    /// <summary>PUT {NotifyCommandProcessed}/{commandId} with the outcome as the body.</summary>
    public async Task<bool> NotifyCommandProcessedAsync(Guid commandId, bool success, CancellationToken cancellationToken = default)
    {
        // The Guid is formatted with its default hyphenated form, as in
        // .../3f2504e0-4f89-11d3-9a0c-0305e82c3301, and the body is the bare JSON literal true or
        // false.
        using var response = await SendAsync(HttpMethod.Put, $"{EndpointUrls.NotifyCommandProcessed}/{commandId}",
            JsonContent.Create(success, options: Json), cancellationToken).ConfigureAwait(false);
        return response.IsSuccessStatusCode;
    }

    private async Task<HttpResponseMessage> SendAsync(HttpMethod method, string path, HttpContent? content, CancellationToken cancellationToken)
    {
        var baseUri = _endpoint.BaseUri;
        if (!baseUri.AbsoluteUri.EndsWith('/'))
        {
            baseUri = new Uri(baseUri.AbsoluteUri + "/");
        }
        // The request, and with it the content, is disposed when this method ends. The response is
        // not, and the caller owns it.
        using var request = new HttpRequestMessage(method, new Uri(baseUri, path.TrimStart('/'))) { Content = content };
        // A null or empty token sends the request with no Authorization header instead of an empty
        // bearer value.
        if (_tokens.GetCurrentToken() is { Length: > 0 } token)
        {
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
        }
        else
        {
            _log.LogDebug("No TaxCore token is held; {Method} {Path} goes without one.", method, path);
        }
        // With the default completion option, HttpClient buffers the whole body before it returns,
        // so the callers can read it after this point.
        var response = await _http.SendAsync(request, cancellationToken).ConfigureAwait(false);
        if (!response.IsSuccessStatusCode)
        {
            _log.LogWarning("{Method} {Path} answered HTTP {Status}.", method, path, (int)response.StatusCode);
        }
        return response;
    }

    private static async Task<T?> ReadAsync<T>(HttpResponseMessage response, CancellationToken cancellationToken)
    {
        response.EnsureSuccessStatusCode();
        // A 2xx without a body (204) gives the default value.
        if (response.Content.Headers.ContentLength == 0)
        {
            return default;
        }
        var payload = await response.Content.ReadAsByteArrayAsync(cancellationToken).ConfigureAwait(false);
        // An empty payload also gives default. A JSON null body deserializes to default for
        // reference types, and malformed JSON throws JsonException.
        return payload.Length == 0 ? default : JsonSerializer.Deserialize<T>(payload, Json);
    }
}
