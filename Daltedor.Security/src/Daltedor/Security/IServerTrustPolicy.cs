using System.Security.Cryptography.X509Certificates;

namespace Daltedor.Security;

/// <summary>
/// Decides whether a server certificate offered by a server endpoint is acceptable.
/// </summary>
public interface IServerTrustPolicy
{
    /// <param name="host">DNS name of the endpoint, used for hostname verification.</param>
    /// <param name="leaf">Leaf (server) certificate presented during the TLS handshake.</param>
    /// <param name="extraChain">Intermediates presented in the handshake.</param>
    ServerTrustResult Evaluate(
        string host,
        X509Certificate2 leaf,
        IReadOnlyList<X509Certificate2> extraChain);

    /// <param name="host">DNS name of the endpoint, used for hostname verification.</param>
    /// <param name="leaf">Leaf (server) certificate presented during the TLS handshake.</param>
    /// <param name="extraChain">Intermediates presented in the handshake.</param>
    /// <param name="trustedRoots">Roots to anchor trust against; when empty, <see cref="Evaluate"/> is used.</param>
    /// <param name="intermediates">Additional intermediates for building the chain.</param>
    ServerTrustResult EvaluateWithAnchors(
        string host,
        X509Certificate2 leaf,
        IReadOnlyList<X509Certificate2> extraChain,
        IReadOnlyList<X509Certificate2> trustedRoots,
        IReadOnlyList<X509Certificate2> intermediates);
}
