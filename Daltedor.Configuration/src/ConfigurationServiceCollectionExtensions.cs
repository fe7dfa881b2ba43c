/*
 * Registers the configuration services in one call. It binds and validates the options section,
 * then forces the licensing settings through the lock after binding. It then adds the secure
 * settings store, the file configuration store and the TaxCore endpoint as singletons.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace Daltedor.Configuration;

public static class ConfigurationServiceCollectionExtensions
{
    public static IServiceCollection AddDaltedorConfiguration(this IServiceCollection services,
        IConfiguration configuration)
    {
        ArgumentNullException.ThrowIfNull(services);
        ArgumentNullException.ThrowIfNull(configuration);

        // ValidateOnStart makes a bad section fail when the host starts rather than on first
        // options access; for example, Pin MinLength 8 with MaxLength 6 fails the cross check.
        services.AddOptions<DaltedorOptions>()
            .Bind(configuration.GetSection(DaltedorOptions.SectionName))
            .ValidateDataAnnotations()
            .Validate(o => o.Pin.MaxLength >= o.Pin.MinLength, "Pin.MaxLength must be >= Pin.MinLength")
            .ValidateOnStart();

        // Whatever the bound configuration says, the licensing lock overrides the licensing settings.
        services.PostConfigure<DaltedorOptions>(o => LicensingLock.Apply(o.Licensing));

        // Each of these singletons reads IOptions.Value once in its constructor and keeps that
        // snapshot.
        services.AddSingleton<ISecureSettingsStore, DpapiSecureSettingsStore>();
        services.AddSingleton<IConfigurationStore, FileConfigurationStore>();
        services.AddSingleton<ITaxCoreEndpoint, TaxCoreEndpoint>();

        return services;
    }
}
