/*
 * Extracts the API URL that a client certificate carries in a private extension. ReadApiUrl scans
 * the extensions for an OID under the fixed prefix whose final arc equals the tag, then decodes
 * that extension's raw value. Decoding prefers a BER-read UTF8, IA5 or Printable string and
 * otherwise returns the raw bytes as UTF-8 with control characters removed.
 */
using System.Formats.Asn1;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace Daltedor.Security;

/// <summary>
/// Reads service URLs that are stored in a client certificate as private X.509 v3
/// extensions under the 1.3.6.1.4.1.49952 arc.
/// </summary>
public static class TaxCoreCertificateUrls
{
    /// <summary>
    /// The trailing dot makes StartsWith match only OIDs beneath this arc, not an arc that merely
    /// begins with the same digits.
    /// </summary>
    private const string TaxCoreOidPrefix = "1.3.6.1.4.1.49952.";

    // Final OID arc of the API endpoint extension.
    private const string TagTaxCoreApiUrl = "5";

    /// <summary>
    /// The API endpoint carried by the certificate, or null when the certificate does
    /// not carry one.
    /// </summary>
    public static string? ReadApiUrl(X509Certificate2 certificate)
    {
        ArgumentNullException.ThrowIfNull(certificate);
        return ReadExtension(certificate, TagTaxCoreApiUrl);
    }

    private static string? ReadExtension(X509Certificate2 cert, string tag)
    {
        foreach (var ext in cert.Extensions)
        {
            var oid = ext.Oid?.Value;
            if (oid is null || !oid.StartsWith(TaxCoreOidPrefix, StringComparison.Ordinal))
            {
                continue;
            }

            // The final arc is the tag.
            var dot = oid.LastIndexOf('.');
            // Only the final arc is compared, as a whole string: tag "5" does not match an arc
            // "15", but it does match a deeper OID under the prefix whose last arc is 5.
            if (oid[(dot + 1)..] != tag)
            {
                continue;
            }

            // The first matching extension wins; later ones with the same tag are ignored.
            return DecodeStringValue(ext.RawData);
        }

        return null;
    }

    /// <summary>
    /// The value is a single DirectoryString in the extension's OCTET STRING. Read it
    /// through an ASN.1 reader; when it is not one of the expected string types, fall
    /// back to the raw bytes with control characters removed.
    /// </summary>
    private static string? DecodeStringValue(byte[] rawData)
    {
        try
        {
            var reader = new AsnReader(rawData, AsnEncodingRules.BER);
            // PeekTag throws on empty or malformed data, which the catch turns into the byte scan.
            var tag = reader.PeekTag();

            var value = tag.TagValue switch
            {
                // The string types a DirectoryString is made of.
                (int)UniversalTagNumber.UTF8String =>
                    reader.ReadCharacterString(UniversalTagNumber.UTF8String),
                (int)UniversalTagNumber.IA5String =>
                    reader.ReadCharacterString(UniversalTagNumber.IA5String),
                (int)UniversalTagNumber.PrintableString =>
                    reader.ReadCharacterString(UniversalTagNumber.PrintableString),
                _ => null,
            };

            // An empty decoded string or an unlisted tag also falls through to the byte scan
            // instead of returning empty.
            if (!string.IsNullOrEmpty(value))
            {
                return value;
            }
        }
        catch
        {
            // Not a string in any encoding rule: fall through to the byte-scan below.
        }

        // Invalid UTF-8 becomes replacement characters; this path can return an empty string but
        // never null.
        return new string(Encoding.UTF8.GetString(rawData).Where(c => !char.IsControl(c)).ToArray());
    }
}
