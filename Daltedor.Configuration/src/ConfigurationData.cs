/*
 * Plain data holders for saved settings. ConfigurationData carries an authentication token with
 * its expiry, a verification URL, a listen port defaulting to 8888 and a nested public
 * configuration. That configuration holds organization and location details, an Endpoint group of
 * URLs, and a language list that starts as an empty array rather than null.
 */
namespace Daltedor.Configuration;

public sealed class ConfigurationData
{
    public TaxCorePublicConfiguration? TaxCorePublicConfiguration { get; set; }
    public string? AuthenticationToken { get; set; }
    /// <summary>
    /// FileConfigurationStore.IsTokenEmptyOrExpired converts this value with ToUniversalTime, so an
    /// Unspecified kind is read as local time.
    /// </summary>
    public DateTime AuthenticationTokenExpiresAt { get; set; }
    public string? VerificationURL { get; set; }
    public int Port { get; set; } = 8888;
    public string? TimeServerUrl { get; set; }
}

public sealed class TaxCorePublicConfiguration
{
    public string? OrganizationName { get; set; }
    public string? ServerTimeZone { get; set; }
    public string? Street { get; set; }
    public string? City { get; set; }
    public string? Country { get; set; }
    public Endpoint? Endpoints { get; set; }
    public string? EnvironmentName { get; set; }
    public string? Logo { get; set; }
    public string? NtpServer { get; set; }
    public string[] SupportedLanguages { get; set; } = Array.Empty<string>();
}

public sealed class Endpoint
{
    public string? TaxpayerAdminPortal { get; set; }
    public string? TaxCoreApi { get; set; }
    public string? Vsdc { get; set; }
    public string? Root { get; set; }
}
