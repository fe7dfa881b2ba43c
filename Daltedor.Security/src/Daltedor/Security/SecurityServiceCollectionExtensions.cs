/*
 * Registers the pin store, trust policy, CA bundle and chain resolver as singletons. The resolver
 * is built by a factory so it receives its own HttpClient with a 15-second timeout, alongside the
 * bundle, options and logger taken from the container; as a singleton it keeps that client for the
 * container's lifetime.
 */
using System.Net.Http;
using Microsoft.Extensions.DependencyInjection;

namespace Daltedor.Security;

public static class SecurityServiceCollectionExtensions
{
    public static IServiceCollection AddDaltedorSecurity(this IServiceCollection services)
    {
        ArgumentNullException.ThrowIfNull(services);

        services.AddSingleton<ICertificatePinStore, CertificatePinStore>();
        services.AddSingleton<IServerTrustPolicy, ServerTrustPolicy>();

        services.AddSingleton<ICaBundle, CaBundle>();
        services.AddSingleton<ICaChainResolver>(sp => new CaChainResolver(
            new HttpClient { Timeout = TimeSpan.FromSeconds(15) },
            sp.GetRequiredService<ICaBundle>(),
            sp.GetRequiredService<Microsoft.Extensions.Options.IOptions<Daltedor.Configuration.DaltedorOptions>>(),
            sp.GetRequiredService<Microsoft.Extensions.Logging.ILogger<CaChainResolver>>()));

        return services;
    }
}
