/*
 * Binds DaltedorOptions and the per-card configuration store from in-memory settings through
 * AddDaltedorConfiguration. Each provider's data directory points at a temporary folder that
 * Dispose deletes. The tests cover plain binding, the licensing lock that overrides configured
 * licensing values, validation of the PIN length bounds, and a save and read round trip keyed by
 * card UID.
 */
using Daltedor.Configuration;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;

namespace Daltedor.Libraries.Tests;

public sealed class ConfigurationTests : IDisposable
{
    private readonly string _dataDirectory = Directory.CreateTempSubdirectory("daltedor-config-").FullName;

    public void Dispose() => Directory.Delete(_dataDirectory, recursive: true);

    private ServiceProvider Build(Dictionary<string, string?> settings)
    {
        // Set on every call, so each store writes under this test's own temporary folder whatever
        // settings were passed in.
        settings["Daltedor:DataDirectory"] = _dataDirectory;
        var configuration = new ConfigurationBuilder().AddInMemoryCollection(settings).Build();
        return new ServiceCollection().AddDaltedorConfiguration(configuration).BuildServiceProvider();
    }

    [Fact]
    public void Options_are_bound_from_configuration_and_the_licensing_lock_still_applies()
    {
        using var provider = Build(new()
        {
            ["Daltedor:Host"] = "taxcore.local",
            ["Daltedor:Port"] = "8443",
            ["Daltedor:TrustMode"] = "CustomCa",
            ["Daltedor:Licensing:Enabled"] = "false",
            ["Daltedor:Licensing:SlsBaseUrl"] = "http://127.0.0.1:9",
            ["Daltedor:Licensing:AllowInsecureTls"] = "true",
        });

        var options = provider.GetRequiredService<IOptions<DaltedorOptions>>().Value;

        Assert.Equal("taxcore.local", options.Host);
        Assert.Equal(8443, options.Port);
        Assert.Equal(TrustMode.CustomCa, options.TrustMode);
        // Configuration turned licensing off, pointed it at a local server and allowed insecure
        // TLS; all three come back as the lock dictates.
        Assert.True(options.Licensing.Enabled);
        Assert.Equal(LicensingLock.ProductionSlsBaseUrl, options.Licensing.SlsBaseUrl);
        Assert.False(options.Licensing.AllowInsecureTls);
    }

    [Fact]
    public void Options_that_break_the_pin_rule_fail_validation()
    {
        using var provider = Build(new() { ["Daltedor:Pin:MinLength"] = "8", ["Daltedor:Pin:MaxLength"] = "4" });

        // A minimum of 8 above a maximum of 4 breaks the rule; the exception surfaces when Value
        // is first read, not when the provider is built.
        Assert.Throws<OptionsValidationException>(() => provider.GetRequiredService<IOptions<DaltedorOptions>>().Value);
    }

    [Fact]
    public void The_per_card_configuration_store_reads_back_what_it_saved()
    {
        using var provider = Build(new());
        var store = provider.GetRequiredService<IConfigurationStore>();
        var data = new ConfigurationData
        {
            VerificationURL = "https://verify.local/v/",
            Port = 9999,
            TaxCorePublicConfiguration = new TaxCorePublicConfiguration { EnvironmentName = "Sandbox", NtpServer = "127.0.0.1" },
        };

        Assert.Null(store.Read("AB12CD34"));
        store.Save("AB12CD34", data);
        var read = store.Read("AB12CD34");

        Assert.NotNull(read);
        Assert.Equal("https://verify.local/v/", read.VerificationURL);
        Assert.Equal(9999, read.Port);
        Assert.Equal("Sandbox", read.TaxCorePublicConfiguration?.EnvironmentName);
        // Records are kept per UID, so another UID still reads back nothing.
        Assert.Null(store.Read("OTHERUID"));
    }
}
