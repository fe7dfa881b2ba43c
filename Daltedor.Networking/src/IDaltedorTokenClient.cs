/*
 * Gets an access token from the tax service over mutual TLS, authenticating with the card's
 * certificate and key through an open card session.
 */
using Daltedor.SmartCard;

namespace Daltedor.Networking;

public interface IDaltedorTokenClient
{
    Task<DaltedorTokenResponse> GetTokenAsync(ISmartCardSession session, CancellationToken cancellationToken = default);
}

/// <summary>The token and the TLS facts of the request that obtained it.</summary>
public sealed record DaltedorTokenResponse(AccessToken Token, TlsDiagnostics? Diagnostics);

/// <summary>
/// What the token request learnt about the server: the host asked for, whether the trust policy
/// accepted its certificate, and the policy's reason when it did not.
/// </summary>
public sealed record TlsDiagnostics(string Host, bool ServerTrusted, string? Reason);
