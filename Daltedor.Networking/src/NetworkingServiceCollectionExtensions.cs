/*
 * Registers the networking services as singletons. The API client is built by a factory, so its
 * HttpClient gets a handler whose certificate check uses the trust policy and a CA bundle.
 * ValidateApiServer is that check: it logs every rejection and returns the policy's verdict. The
 * factory resolves options, the trust policy, the bundle, the endpoint and the token provider from
 * the container, so these must be registered when the client is first requested.
 */
using System.Net.Http;
using System.Security.Cryptography.X509Certificates;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Daltedor.Configuration;
using Daltedor.Security;
using Daltedor.SmartCard;

namespace Daltedor.Networking;

public static class NetworkingServiceCollectionExtensions
{
    /// <summary>Registers the configuration client, token clients and API client.</summary>
    public static IServiceCollection AddDaltedorNetworking(this IServiceCollection services)
    {
        ArgumentNullException.ThrowIfNull(services);

        services.AddSingleton<IEnvironmentConfigurationClient, EnvironmentConfigurationClient>();
        services.AddSingleton<IExternalTokenAcquirer, HelperTokenAcquirer>();
        services.AddSingleton<IDaltedorTokenClient, SChannelDaltedorTokenClient>();

        // As a singleton, one HttpClient and its handler serve the whole application lifetime.
        services.AddSingleton<IDaltedorApiClient>(sp =>
        {
            var options = sp.GetRequiredService<IOptions<DaltedorOptions>>();
            var trust = sp.GetRequiredService<IServerTrustPolicy>();
            var bundle = sp.GetRequiredService<ICaBundle>();
            var endpoint = sp.GetRequiredService<ITaxCoreEndpoint>();
            var logger = sp.GetRequiredService<ILogger<DaltedorApiClient>>();
            var handler = new SocketsHttpHandler
            {
                SslOptions = new System.Net.Security.SslClientAuthenticationOptions
                {
                    RemoteCertificateValidationCallback = (_, cert, chain, sslPolicyErrors) =>
                        ValidateApiServer(trust, bundle, endpoint.BaseUri.Host, cert, chain, sslPolicyErrors, logger),
                },
            };
            // The request timeout comes from options and is read once, when the client is created.
            var http = new HttpClient(handler) { Timeout = options.Value.RequestTimeout };
            return new DaltedorApiClient(http, sp.GetRequiredService<ITaxCoreTokenProvider>(), endpoint, logger);
        });

        return services;
    }

    /// <summary>
    /// The platform's sslPolicyErrors only feed the no-certificate log entry; the verdict comes
    /// from the trust policy. Chain element 0 is skipped because it is the leaf.
    /// </summary>
    private static bool ValidateApiServer(
        IServerTrustPolicy trust, ICaBundle bundle, string host,
        X509Certificate? certificate, X509Chain? chain,
        System.Net.Security.SslPolicyErrors sslPolicyErrors, ILogger logger)
    {
        if (certificate is null)
        {
            logger.LogWarning("TLS validation for {Host} failed: no server certificate presented ({Errors}).", host, sslPolicyErrors);
            return false;
        }
        using var leaf = System.Security.Cryptography.X509Certificates.X509CertificateLoader.LoadCertificate(certificate.GetRawCertData());
        var presented = new List<System.Security.Cryptography.X509Certificates.X509Certificate2>();
        if (chain is not null)
        {
            for (var i = 1; i < chain.ChainElements.Count; i++)
            {
                presented.Add(chain.ChainElements[i].Certificate);
            }
        }
        var roots = bundle.Roots;
        var intermediates = bundle.Intermediates;
        // When anchoring to the bundle's roots, the bundle's intermediates are also supplied as
        // extra chain-building material.
        var result = roots.Count > 0
            ? trust.EvaluateWithAnchors(host, leaf, presented, roots, intermediates)
            : trust.Evaluate(host, leaf, presented);
        if (!result.Trusted)
        {
            logger.LogWarning("TLS validation for {Host} failed: {Reason}", host, result.Reason);
        }
        return result.Trusted;
    }
}
