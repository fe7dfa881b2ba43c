using System.Security.Cryptography.X509Certificates;

namespace Daltedor.Security;

/// <summary>
/// Trust anchors for server certificate validation, independent of the OS certificate store.
/// </summary>
public interface ICaBundle
{
    /// <summary>Anchor roots, suitable for CustomRootTrust.</summary>
    IReadOnlyList<X509Certificate2> Roots { get; }

    /// <summary>Intermediate certificates, for chains that do not reach a root directly.</summary>
    IReadOnlyList<X509Certificate2> Intermediates { get; }

    /// <summary>Every known certificate that could be the issuer of <paramref name="leaf"/>.</summary>
    IReadOnlyList<X509Certificate2> BuildIssuerChain(X509Certificate2 leaf);
}
