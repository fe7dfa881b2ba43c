using System.Security.Cryptography.X509Certificates;

namespace Daltedor.Security;

/// <summary>
/// Resolves the issuer chain for a server certificate so TLS can be verified without
/// pinning or an OS-trusted CA.
/// </summary>
public interface ICaChainResolver
{
    /// <summary>
    /// Resolve an issuer chain for the leaf certificate.
    /// </summary>
    Task<ResolvedCaChain> ResolveAsync(X509Certificate2 leaf, CancellationToken cancellationToken = default);
}
