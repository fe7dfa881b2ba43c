/*
 * Registers the card services: reader discovery, the card lock, the Secure Element sessions and the
 * card-key provider that DaltedorOptions.Provider names.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Daltedor.Configuration;
using Daltedor.SmartCard.SecureElement;

namespace Daltedor.SmartCard;

public static class SmartCardServiceCollectionExtensions
{
    /// <summary>
    /// Each service is a singleton shared for the container's lifetime, and the same collection is
    /// returned so calls can be chained.
    /// </summary>
    public static IServiceCollection AddDaltedorSmartCard(this IServiceCollection services)
    {
        ArgumentNullException.ThrowIfNull(services);

        services.AddSingleton<ISmartCardService, PcscSmartCardService>();
        services.AddSingleton<ICardAccessLock, CardAccessLock>();
        services.AddSingleton<ISecureElementService, PcscSecureElementService>();
        // The factory runs on first resolution and reads DaltedorOptions then; the cert-store
        // provider is used only when Provider is WindowsCertStore and the process runs on Windows,
        // and every other case, including WindowsCertStore on another OS, gets the PKCS#11
        // provider.
        services.AddSingleton<ISmartCardKeyProvider>(sp =>
        {
            var options = sp.GetRequiredService<IOptions<DaltedorOptions>>();
            if (options.Value.Provider == SmartCardProvider.WindowsCertStore && OperatingSystem.IsWindows())
            {
                return new CertStoreKeyProvider(options, sp.GetRequiredService<ILogger<CertStoreKeyProvider>>());
            }

            return new Pkcs11KeyProvider(options, sp.GetRequiredService<ILogger<Pkcs11KeyProvider>>());
        });

        return services;
    }
}
