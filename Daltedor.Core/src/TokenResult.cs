/*
 * Wraps an access token together with a flag for whether it came from the cache. Cached always
 * sets Diagnostics to null, while Fresh passes on whatever diagnostics its caller supplies.
 */
using Daltedor.Networking;

namespace Daltedor.Core;

/// <summary>
/// An access token with its expiry, whether it was served from the cache, and the TLS
/// diagnostics of the request that obtained it, if any.
/// </summary>
public sealed record TokenResult(
    string Token, DateTime ExpiresAt, bool FromCache, TlsDiagnostics? Diagnostics)
{
    internal static TokenResult Cached(AccessToken token) =>
        new(token.Token, token.ExpiresAt, FromCache: true, Diagnostics: null);

    internal static TokenResult Fresh(AccessToken token, TlsDiagnostics? diagnostics = null) =>
        new(token.Token, token.ExpiresAt, FromCache: false, Diagnostics: diagnostics);
}
