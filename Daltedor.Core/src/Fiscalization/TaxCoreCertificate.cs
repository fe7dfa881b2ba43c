/*
 * Turns a DER-encoded or already-loaded X.509 certificate into an immutable record of TaxCore
 * values. Parse reads the subject and issuer names into OID-keyed maps, looks up TaxCore string
 * extensions by the last arc of their OID, collects CA-issuer URLs from the AIA extension, and
 * converts the validity dates to UTC. A missing name attribute becomes an empty string, while the
 * API and VSDC URLs stay null when absent. The record then builds the MRC and the seller identity
 * from these values.
 */
using System;
using System.Collections.Generic;
using System.Formats.Asn1;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace Daltedor.Core.Fiscalization
{
    /// <summary>
    /// TaxCore-specific fields read out of an X.509 signing certificate.
    /// </summary>
    public sealed record TaxCoreCertificateInfo
    {
        private readonly string taxCoreApiUrl;
        private readonly string vsdcUrl;
        private readonly string tin;
        private readonly DateTime validFromUtc;
        private readonly DateTime validToUtc;
        private readonly string uid;
        private readonly string commonName;
        private readonly string organization;
        private readonly string organizationUnit;
        private readonly string streetAddress;
        private readonly string state;
        private readonly string locality;
        private readonly string country;
        /// <summary>
        /// The issuer fields default to empty and are not required, unlike the subject fields, so
        /// an object initializer may leave them out.
        /// </summary>
        private readonly string issuerOrganization = string.Empty;
        private readonly string issuerCommonName = string.Empty;
        private readonly string issuerCountry = string.Empty;
        private readonly IReadOnlyList<string> caIssuerUrls;

        /// <summary>
        /// The REST API endpoint from the certificate's TaxCore extension.
        /// <c>null</c> when the extension is absent.
        /// </summary>
        public required string? TaxCoreApiUrl
        {
            get { return taxCoreApiUrl; }
            init { taxCoreApiUrl = value; }
        }

        /// <summary>
        /// The VSDC SOAP endpoint from the certificate's TaxCore extension.
        /// <c>null</c> when the extension is absent.
        /// </summary>
        public required string? VsdcUrl
        {
            get { return vsdcUrl; }
            init { vsdcUrl = value; }
        }

        /// <summary>The TIN from the certificate's TaxCore extension; empty when absent.</summary>
        public required string Tin
        {
            get { return tin; }
            init { tin = value; }
        }

        public required DateTime ValidFromUtc
        {
            get { return validFromUtc; }
            init { validFromUtc = value; }
        }

        public required DateTime ValidToUtc
        {
            get { return validToUtc; }
            init { validToUtc = value; }
        }

        /// <summary>The subject serialNumber; appears as the trailing segment of the MRC.</summary>
        public required string Uid
        {
            get { return uid; }
            init { uid = value; }
        }

        /// <summary>The subject common name (CN=).</summary>
        public required string CommonName
        {
            get { return commonName; }
            init { commonName = value; }
        }

        public required string Organization
        {
            get { return organization; }
            init { organization = value; }
        }

        public required string OrganizationUnit
        {
            get { return organizationUnit; }
            init { organizationUnit = value; }
        }

        public required string StreetAddress
        {
            get { return streetAddress; }
            init { streetAddress = value; }
        }

        public required string State
        {
            get { return state; }
            init { state = value; }
        }

        public required string Locality
        {
            get { return locality; }
            init { locality = value; }
        }

        public required string Country
        {
            get { return country; }
            init { country = value; }
        }

        public string IssuerOrganization
        {
            get { return issuerOrganization; }
            init { issuerOrganization = value; }
        }

        public string IssuerCommonName
        {
            get { return issuerCommonName; }
            init { issuerCommonName = value; }
        }

        public string IssuerCountry
        {
            get { return issuerCountry; }
            init { issuerCountry = value; }
        }

        /// <summary>CA-issuer URLs from the AIA extension.</summary>
        public required IReadOnlyList<string> CaIssuerUrls
        {
            get { return caIssuerUrls; }
            init { caIssuerUrls = value; }
        }

        /// <summary>The MRC this machine announces: "&lt;device-serial&gt;-&lt;cert-uid&gt;".</summary>
        public string BuildMrc(string deviceSerialNumber) => deviceSerialNumber + "-" + Uid;

        /// <summary>
        /// Projection onto the shared <see cref="V2.SellerIdentity"/>.
        /// </summary>
        public V2.SellerIdentity ToSellerIdentity(string deviceSerialNumber) =>
            new(
                Tin,
                Organization,
                OrganizationUnit,
                StreetAddress,
                State,
                BuildMrc(deviceSerialNumber));
    }

    public static class TaxCoreCertificate
    {
        // TaxCore OID prefix.
        private const string TaxCoreOidPrefix = "1.3.6.1.4.1.49952.";

        // TaxCore extension tags (custom X.509 extension OIDs).
        private const string TagTaxCoreApiUrl = "5";
        private const string TagTin = "6";
        private const string TagVsdcUrl = "7";

        // DN attribute OIDs.
        private const string OidCommonName = "2.5.4.3";
        private const string OidCountry = "2.5.4.6";
        private const string OidLocality = "2.5.4.7";
        private const string OidState = "2.5.4.8";
        private const string OidStreet = "2.5.4.9";
        private const string OidOrganization = "2.5.4.10";
        private const string OidOrganizationUnit = "2.5.4.11";
        private const string OidSerialNumber = "2.5.4.5";

        /// <summary>Parses the certificate from raw DER bytes (the SignerCert).</summary>
        public static TaxCoreCertificateInfo Parse(byte[] der)
        {
            // Null throws ArgumentNullException; bytes that are not a certificate make the loader
            // throw.
            ArgumentNullException.ThrowIfNull(der);

            using X509Certificate2 cert = X509CertificateLoader.LoadCertificate(der);
            return Parse(cert);
        }

        /// <summary>Parses an already-loaded <see cref="X509Certificate2"/>.</summary>
        public static TaxCoreCertificateInfo Parse(X509Certificate2 cert)
        {
            ArgumentNullException.ThrowIfNull(cert);

            // ReadName keeps one value per OID, so a name with repeated attributes, such as two OU
            // entries, yields only one of them.
            var subject = ReadName(cert.SubjectName);
            var issuer = ReadName(cert.IssuerName);

            return new TaxCoreCertificateInfo
            {
                IssuerOrganization = issuer.GetValueOrDefault(OidOrganization, string.Empty),
                IssuerCommonName = issuer.GetValueOrDefault(OidCommonName, string.Empty),
                IssuerCountry = issuer.GetValueOrDefault(OidCountry, string.Empty),
                TaxCoreApiUrl = ReadTaxCoreExtension(cert, TagTaxCoreApiUrl),
                VsdcUrl = ReadTaxCoreExtension(cert, TagVsdcUrl),
                Tin = ReadTaxCoreExtension(cert, TagTin) ?? string.Empty,
                ValidFromUtc = cert.NotBefore.ToUniversalTime(),
                ValidToUtc = cert.NotAfter.ToUniversalTime(),
                Uid = subject.GetValueOrDefault(OidSerialNumber, string.Empty),
                CommonName = subject.GetValueOrDefault(OidCommonName, string.Empty),
                Organization = subject.GetValueOrDefault(OidOrganization, string.Empty),
                OrganizationUnit = subject.GetValueOrDefault(OidOrganizationUnit, string.Empty),
                StreetAddress = subject.GetValueOrDefault(OidStreet, string.Empty),
                State = subject.GetValueOrDefault(OidState, string.Empty),
                Locality = subject.GetValueOrDefault(OidLocality, string.Empty),
                Country = subject.GetValueOrDefault(OidCountry, string.Empty),
                CaIssuerUrls = ReadCaIssuerUrls(cert),
            };
        }

        /// <summary>
        /// Builds an ordinal OID-to-value map in which the first value met for an OID wins and a
        /// null value becomes an empty string.
        /// </summary>
        private static Dictionary<string, string> ReadName(X500DistinguishedName name)
        {
            Dictionary<string, string> fields = new(StringComparer.Ordinal);

            // The enumeration order chosen here decides which duplicate is kept, since only the
            // first one seen is stored.
            foreach (X500RelativeDistinguishedName rdn in name.EnumerateRelativeDistinguishedNames(reversed: true))
            {
                string? oid = rdn.GetSingleElementType().Value;
                if (oid is not null && !fields.ContainsKey(oid))
                    fields[oid] = rdn.GetSingleElementValue() ?? string.Empty;
            }

            return fields;
        }

        /// <summary>
        /// Returns the decoded value of the first extension whose OID lies under the TaxCore prefix
        /// and whose last arc equals tag, or null if none does. For example, the prefix followed by
        /// "3.6" matches TagTin, because only the text after the last dot is compared.
        /// </summary>
        private static string? ReadTaxCoreExtension(X509Certificate2 cert, string tag)
        {
            foreach (X509Extension ext in cert.Extensions)
            {
                string? oid = ext.Oid?.Value;
                if (oid is null || !oid.StartsWith(TaxCoreOidPrefix, StringComparison.Ordinal))
                    continue;

                if (oid[(oid.LastIndexOf('.') + 1)..] != tag)
                    continue;

                return DecodeStringValue(ext.RawData);
            }

            return null;
        }

        /// <summary>
        /// Uses only the first AIA extension and returns its CA-issuer URIs as a new list, or an
        /// empty array when the certificate has no such extension. The type test works because the
        /// certificate's extension collection yields the typed AIA class.
        /// </summary>
        private static IReadOnlyList<string> ReadCaIssuerUrls(X509Certificate2 cert)
        {
            foreach (X509Extension ext in cert.Extensions)
            {
                if (ext is X509AuthorityInformationAccessExtension aia)
                    return aia.EnumerateCAIssuersUris().ToList();
            }

            return Array.Empty<string>();
        }

        /// <summary>
        /// Reads the value as a BER string when its first tag number is UTF8String, IA5String or
        /// PrintableString. Any other tag, an empty result or a decode error falls back to the raw
        /// bytes. Only the first element is read, and bytes after it are ignored.
        /// </summary>
        private static string? DecodeStringValue(byte[] rawData)
        {
            try
            {
                AsnReader reader = new(rawData, AsnEncodingRules.BER);
                Asn1Tag tag = reader.PeekTag();
                // The switch looks only at the tag number and not at its class.
                // ReadCharacterString expects the universal tag, so another class with the same
                // number throws and ends in the fallback.
                string? value = tag.TagValue switch
                {
                    (int)UniversalTagNumber.UTF8String => reader.ReadCharacterString(UniversalTagNumber.UTF8String),
                    (int)UniversalTagNumber.IA5String => reader.ReadCharacterString(UniversalTagNumber.IA5String),
                    (int)UniversalTagNumber.PrintableString => reader.ReadCharacterString(UniversalTagNumber.PrintableString),
                    _ => null,
                };
                // An empty decoded string counts as a failure, so the raw-byte fallback below
                // still runs.
                if (!string.IsNullOrEmpty(value))
                    return value;
            }
            catch
            {
                // Fall through - some implementations store bare ASCII.
            }

            // The fallback decodes every raw byte as UTF-8, turning invalid sequences into
            // replacement characters, then strips control characters. Tag and length bytes below
            // 0x20 vanish, while other bytes stay in the text.
            string utf8 = Encoding.UTF8.GetString(rawData);
            return new string(utf8.Where(c => !char.IsControl(c)).ToArray());
        }
    }
}
