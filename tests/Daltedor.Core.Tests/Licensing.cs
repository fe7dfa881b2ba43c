using Daltedor.Configuration;
using Daltedor.Licensing;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;

namespace Daltedor.Core.Tests;

/// <summary>
/// The licence service as Daltedor.Api registers it (the core's alerts go through it). No licence server is
/// reachable here: its address is a closed port on this machine, so every call is refused.
/// </summary>
internal static class TestLicensing
{
    public static void Add(IServiceCollection services) => services.AddSingleton(sp =>
    {
        var fingerprint = DeviceFingerprint.Compute();
        return new LicenseService(
            new SlsClient(new HttpClient { BaseAddress = new Uri("http://127.0.0.1:9/") }),
            new LicenseStore(sp.GetRequiredService<IOptions<DaltedorOptions>>().Value.DataDirectory, fingerprint),
            new LicenseTokenVerifier(), fingerprint, null, () => DateTimeOffset.UtcNow);
    });
}
