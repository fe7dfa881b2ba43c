/*
 * Fetches the tax service's public environment configuration, and probes whether the service answers.
 */
using System.Security.Cryptography.X509Certificates;
using Daltedor.Configuration;

namespace Daltedor.Networking;

public interface IEnvironmentConfigurationClient
{
    Task<TaxCorePublicConfiguration?> FetchAsync(
        string apiBaseUrl, IReadOnlyList<X509Certificate2> trustedRoots,
        CancellationToken cancellationToken = default);

    Task<(bool reachable, string message)> ProbeAsync(
        string apiBaseUrl, IReadOnlyList<X509Certificate2> trustedRoots,
        CancellationToken cancellationToken = default);
}
