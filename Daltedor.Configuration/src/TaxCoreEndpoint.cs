/*
 * Holds the relative API paths and resolves the TaxCore base address. TaxCoreEndpoint prefers a
 * URL taken from a smart-card certificate, set through SetFromCertificateUrl and reduced to
 * scheme, host and port. Until such a URL is set, BaseUri falls back to the configured Host via
 * BuildBaseUri, or throws if Host is blank. The certificate URI lives in a volatile field, so a
 * value set on one thread is seen by readers on other threads.
 */
using Microsoft.Extensions.Options;

namespace Daltedor.Configuration;

public static class EndpointUrls
{
    // --- v3 -------------------------
    public const string OnlineStatus = "api/v3/daltedor/status";
    public const string GetInitializationCommands = "api/v3/daltedor/commands";
    /// <summary>
    /// This is the same path as GetInitializationCommands, so the two requests can differ only in
    /// method or body.
    /// </summary>
    public const string NotifyCommandProcessed = "api/v3/daltedor/commands";
    public const string SubmitAuditData = "api/v3/daltedor/audit";
    public const string StartProofOfAudit = "api/v3/daltedor/audit-proof";
    public const string Configuration = "api/v3/configuration";
    public const string TaxRates = "api/v3/tax-rates";
    public const string EncryptionCertificate = "api/v3/encryption-certificate";
    public const string Status = "api/v3/status";
    public const string Ping = "api/v3/ping";
    public const string CreateInvoice = "api/v3/invoices";
    /// <summary>
    /// The braces are literal text in these constants; nothing here replaces requestId or
    /// invoiceNumber.
    /// </summary>
    public const string GetSignedInvoice = "api/v3/invoices/{requestId}";
    public const string GetInvoicePdf = "api/v3/invoices/pdf/{invoiceNumber}";
    public const string VerifyPIN = "api/v3/pin";
    public const string Attention = "api/v3/attention";
    public const string GetTaxCoreParams = "api/v3/environment-parameters";

    // --- v2 ---
    // /api/sign is the primary sign path; /api/sign/SignInvoice is the fallback.
    public const string CreateInvoiceV2 = "api/sign";
    public const string CreateInvoiceV2Alt = "api/sign/SignInvoice";
    public const string StatusV2 = "api/status";
    public const string AttentionV2 = "api/attention";
}

public interface ITaxCoreEndpoint
{
    Uri BaseUri { get; }

    bool IsFromCertificate { get; }

    void SetFromCertificateUrl(string url);
}

public sealed class TaxCoreEndpoint : ITaxCoreEndpoint
{
    private readonly DaltedorOptions _options;
    /// <summary>
    /// Null until a usable certificate URL arrives; nothing resets it, so once set the configured
    /// Host is no longer consulted.
    /// </summary>
    private volatile Uri? _certUri;

    public TaxCoreEndpoint(IOptions<DaltedorOptions> options)
    {
        _options = options.Value;
    }

    /// <summary>
    /// Evaluated on every access, so the fallback builds a new Uri each time and a certificate URL
    /// takes effect on the next read.
    /// </summary>
    public Uri BaseUri => _certUri ?? ConfigFallbackOrThrow();

    public bool IsFromCertificate => _certUri is not null;

    /// <summary>
    /// No configured fallback and no certificate yet → throws. Never a placeholder.
    /// </summary>
    private Uri ConfigFallbackOrThrow()
    {
        if (!string.IsNullOrWhiteSpace(_options.Host))
        {
            return _options.BuildBaseUri();
        }

        throw new InvalidOperationException(
            "TaxCore endpoint is unknown: no smart-card certificate has been read yet. " +
            "The API URL comes from the card.");
    }

    /// <summary>
    /// Ignores an absent or relative URL and leaves any usable endpoint unchanged.
    /// </summary>
    public void SetFromCertificateUrl(string url)
    {
        if (string.IsNullOrWhiteSpace(url) || !Uri.TryCreate(url.Trim(), UriKind.Absolute, out var uri))
        {
            return; // bad URL: keep last-good (or fall back to config)
        }

        var port = uri.IsDefaultPort ? -1 : uri.Port;
        // A later valid URL replaces the earlier one; path, query and user info from the
        // certificate are discarded.
        _certUri = new UriBuilder(uri.Scheme, uri.Host, port).Uri;
    }
}
