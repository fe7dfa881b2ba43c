using System.ComponentModel.DataAnnotations;

namespace Daltedor.Configuration;

public enum SmartCardProvider
{
    Pkcs11,
    WindowsCertStore,
    ExternalHelper
}

public sealed class DaltedorOptions
{
    public const string SectionName = "Daltedor";

    public SmartCardProvider Provider { get; set; } = SmartCardProvider.Pkcs11;

    public string Host { get; set; } = string.Empty;

    [Required]
    public string TokenEndpoint { get; set; } = "api/v3/daltedor/token";

    [Range(1, 65535)]
    public int Port { get; set; } = 443;

    [Range(typeof(TimeSpan), "00:00:01", "00:05:00")]
    public TimeSpan RequestTimeout { get; set; } = TimeSpan.FromSeconds(30);

    public TimeSpan TokenExpirySkew { get; set; } = TimeSpan.FromMinutes(1);

    public string TimeServerUrl { get; set; } = "pool.ntp.org";

    public TimeSpan TimeSyncInterval { get; set; } = TimeSpan.FromHours(1);

    public string Pkcs11ModulePath { get; set; } = string.Empty;

    public string? ReaderName { get; set; }

    public string? TrustedCaCertificatePath { get; set; }

    public string? CaBundleDirectory { get; set; }

    public PinPolicy Pin { get; set; } = new();

    public ListenOptions Listen { get; set; } = new();

    public LicensingOptions Licensing { get; set; } = new();

    public NotificationOptions Notifications { get; set; } = new();

    public DiagnosticsOptions Diagnostics { get; set; } = new();

    public DeviceIdentity Device { get; set; } = new();

    public CardSafetyPolicy CardSafety { get; set; } = new();

    public JournalPrintOptions Journal { get; set; } = new();

    public bool EnableBackgroundAudit { get; set; } = true;

    public TrustMode TrustMode { get; set; } = TrustMode.SystemDefault;

    public string DataDirectory { get; set; } = DaltedorPaths.MachineData;

    public Uri BuildBaseUri()
    {
        var trimmed = Host.Trim();
        trimmed = trimmed
            .Replace("https://", string.Empty, StringComparison.OrdinalIgnoreCase)
            .Replace("http://", string.Empty, StringComparison.OrdinalIgnoreCase)
            .TrimEnd('/');

        var builder = new UriBuilder("https", trimmed, Port);
        return builder.Uri;
    }
}

public sealed class LicensingOptions
{
    /// <summary>
    /// On by default: the DALTEDOR reports into the Sync License Server.
    /// </summary>
    public bool Enabled { get; set; } = true;

    public string SlsBaseUrl { get; set; } = "https://sls.vendor.example";

    public string ProductKey { get; set; } = "xpos-esdc";

    public TimeSpan RenewInterval { get; set; } = TimeSpan.FromHours(1);

    /// <summary>When true, TLS cert validation errors are ignored. Forced off by the licensing lock.</summary>
    public bool AllowInsecureTls { get; set; }

    /// <summary>SLS OIDC admin-console login (dashboard browser sign-in).</summary>
    public string OidcIssuer { get; set; } = "https://accounts.vendor.example";

    public string OidcClientId { get; set; } = "YOUR_OIDC_CLIENT_ID";

    public string OidcScope { get; set; } = "openid profile email";

    /// <summary>Loopback ports tried for the redirect (redirect URI must be registered for these exact ports).</summary>
    public int[] OidcRedirectPorts { get; set; } = { 47821, 47822, 47823 };

    public bool AccountSignInEnabled { get; set; } = true;

    public string PurchaseUrl { get; set; } = "https://billing.vendor.example/checkout/xpos-esdc";
}

public sealed class ListenOptions
{
    /// <summary>
    /// true  → listen on all interfaces (Any) so other machines on the network can reach the local API.
    /// false → loopback only (locked down; only the same machine can reach the API).
    /// </summary>
    public bool AllowNetworkAccess { get; set; }

    /// <summary>
    /// Preferred listen port (see <see cref="PortFallbackAttempts"/>).
    /// </summary>
    [Range(1, 65535)]
    public int Port { get; set; } = 8888;

    /// <summary>
    /// Optional NIC allowlist, semicolon- or comma-separated (e.g. "192.168.1.10" or
    /// "10.0.0.5;192.168.1.10").
    /// </summary>
    public string NetworkInterface { get; set; } = string.Empty;

    /// <summary>
    /// How many additional ports to try after <see cref="Port"/> when the first bind fails
    /// (0 = never try other ports).
    /// </summary>
    [Range(0, 200)]
    public int PortFallbackAttempts { get; set; } = 20;
}

public sealed class PinPolicy
{
    [Range(1, 32)]
    public int MinLength { get; set; } = 4;

    [Range(1, 64)]
    public int MaxLength { get; set; } = 16;

    public bool NumericOnly { get; set; } = true;

    [Range(1, 100)]
    public int LockoutThreshold { get; set; } = 3;

    public bool IsValid(ReadOnlySpan<char> pin)
    {
        if (pin.Length < MinLength || pin.Length > MaxLength)
        {
            return false;
        }

        if (NumericOnly)
        {
            foreach (var ch in pin)
            {
                if (ch < '0' || ch > '9')
                {
                    return false;
                }
            }
        }

        return true;
    }
}

public static class DaltedorPaths
{
    public const string Company = "Example Vendor";
    public const string Product = "DALTEDOR";

    public static string MachineData
    {
        get
        {
            var programData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            return Path.Combine(programData, Company, Product);
        }
    }

    public static string Logs => Path.Combine(MachineData, "logs");

    public static string SettingsFile => Path.Combine(MachineData, "config", "settings.json");

    public static string DiscoveryFile => Path.Combine(MachineData, "endpoint.json");
}

public sealed class NotificationOptions
{
    public string? AdminAlertEmail { get; set; }
}

/// <summary>
/// Remote diagnostics upload. Leave <see cref="UploadUrl"/> empty to stay local-only.
/// </summary>
public sealed class DiagnosticsOptions
{
    /// <summary>HTTPS endpoint that accepts diagnostics uploads.</summary>
    public string? UploadUrl { get; set; }

    /// <summary>
    /// SLS endpoint that receives diagnostics telemetry, independent of <see cref="UploadUrl"/>.
    /// </summary>
    public string DefyUrl { get; set; } = "https://sls.vendor.example/api/v1/diagnostics";

    public string DefyKey { get; set; } = "YOUR_DIAGNOSTICS_KEY";

    /// <summary>Bearer token sent as <c>Authorization: Bearer ...</c> when uploading (if the service requires auth).</summary>
    public string? UploadToken { get; set; }

    /// <summary>Interval between error-log upload checks. Default 5 minutes.</summary>
    public TimeSpan ErrorsInterval { get; set; } = TimeSpan.FromMinutes(5);

    /// <summary>
    /// Interval between telemetry shipments. Default 5 minutes.
    /// </summary>
    public TimeSpan TelemetryInterval { get; set; } = TimeSpan.FromMinutes(5);

    /// <summary>
    /// Interval between status/session log uploads. Default 1 hour.
    /// </summary>
    public TimeSpan StatusInterval { get; set; } = TimeSpan.FromHours(1);

    /// <summary>
    /// Send telemetry to the SLS. On by default; set false to opt out.
    /// </summary>
    public bool SendToDefy { get; set; } = true;
}

/// <summary>
/// Character width of the fiscal/non-fiscal journal slip.
/// </summary>
public sealed class JournalPrintOptions
{
    /// <summary>Slip width in characters. Default 40.</summary>
    [Range(40, 64)]
    public int CharWidth { get; set; } = 40;
}

/// <summary>
/// Card-advisory thresholds.
/// </summary>
public sealed class CardSafetyPolicy
{
    public bool EnforceAmountGuard { get; set; }

    [Range(2, 10)]
    public int MinPinTriesToAttempt { get; set; } = 3;

    [Range(0.1, 1.0)]
    public double BlockSignAtLimitFraction { get; set; } = 0.9;

    [Range(0.1, 1.0)]
    public double WarnAtLimitFraction { get; set; } = 0.75;
}

/// <summary>
/// Device identity surfaced in TaxCore Status responses.
/// </summary>
public sealed class DeviceIdentity
{
    public string Make { get; set; } = "38-0001";

    public string Model { get; set; } = "XPOS ESDC";

    public string SoftwareVersion { get; set; } = "1.0.0";

    public string HardwareVersion { get; set; } = "1.0.0.0";

    public string ProtocolVersion { get; set; } = "1.0.0.0";

    public string ManufacturerCode { get; set; } = "38-0001";

    public string DeviceSerialNumber { get; set; } = "38-0001";

    public string Company { get; set; } = "ExampleVendor";

    public string AccreditationNumber { get; set; } = "226";
}
