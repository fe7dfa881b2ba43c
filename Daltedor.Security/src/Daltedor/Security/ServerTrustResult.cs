using Daltedor.Configuration;

namespace Daltedor.Security;

/// <param name="Trusted">True when the server certificate should be accepted.</param>
/// <param name="Reason">Human-readable explanation, suitable for surfacing to an operator.</param>
/// <param name="LeafThumbprint">Leaf certificate thumbprint, for audit.</param>
/// <param name="SpkiSha256">SHA-256 of the leaf SubjectPublicKeyInfo, the pinning identity.</param>
/// <param name="Mode">The trust strategy that produced the verdict.</param>
public sealed record ServerTrustResult(
    bool Trusted,
    string Reason,
    string LeafThumbprint,
    string SpkiSha256,
    TrustMode Mode);
