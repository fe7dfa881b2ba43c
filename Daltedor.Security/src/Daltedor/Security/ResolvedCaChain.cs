using System.Security.Cryptography.X509Certificates;

namespace Daltedor.Security;

/// <summary>The intermediates and root resolved for a leaf, and whether the leaf chains to that root.</summary>
public sealed record ResolvedCaChain(IReadOnlyList<X509Certificate2> Intermediates, X509Certificate2 Root, bool LeafChainsToRoot);
