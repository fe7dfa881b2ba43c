/*
 * Decides whether one certificate issued another by checking, in order, that the names match, that
 * the candidate is valid at the given time, that key identifiers agree when both are present, and
 * that the cert's signature verifies under the candidate's public key. FindIssuer applies this
 * test across a sequence and returns the first match. VerifySignature does the cryptographic part
 * by parsing the certificate's DER itself and supports only RSA and ECDSA issuer keys.
 */
using System.Formats.Asn1;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace Daltedor.Security;

/// <summary>
/// Helpers for verifying that one certificate is the issuer of another, using the
/// Authority/Subject Key Identifier chain plus an actual signature check.
/// </summary>
public static class CertificateIssuer
{
    /// <summary>
    /// Returns true when <paramref name="candidate"/> is a valid (currently time-valid) issuer of
    /// <paramref name="cert"/>: subject matches the leaf's issuer, its validity window covers now,
    /// the key identifiers agree (when present), and the leaf's signature verifies under it.
    /// </summary>
    public static bool IsIssuerOf(X509Certificate2 candidate, X509Certificate2 cert) => IsIssuerOf(candidate, cert, DateTime.UtcNow);

    /// <summary>
    /// As above with an injectable clock. A candidate that is signature-correct but time-invalid
    /// (e.g. a superseded issuer key that expired and was replaced by a new one carrying the
    /// same subject) is rejected, so callers like <see cref="FindIssuer"/> fall through to the
    /// currently-valid key.
    /// </summary>
    public static bool IsIssuerOf(X509Certificate2 candidate, X509Certificate2 cert, DateTime nowUtc)
    {
        ArgumentNullException.ThrowIfNull(candidate);
        ArgumentNullException.ThrowIfNull(cert);

        // Raw DER names are compared byte for byte, so names that differ only in encoding do not
        // match.
        if (!candidate.SubjectName.RawData.AsSpan().SequenceEqual(cert.IssuerName.RawData))
        {
            return false;
        }

        // Never treat a stale/expired key as an issuer.
        if (nowUtc < candidate.NotBefore.ToUniversalTime() || nowUtc > candidate.NotAfter.ToUniversalTime())
        {
            return false;
        }

        var authorityKeyId = cert.Extensions.OfType<X509AuthorityKeyIdentifierExtension>()
            .FirstOrDefault()?.KeyIdentifier;
        var subjectKeyId = candidate.Extensions.OfType<X509SubjectKeyIdentifierExtension>()
            .FirstOrDefault()?.SubjectKeyIdentifierBytes;

        // If either identifier is missing, this check is skipped and the signature alone decides.
        if (authorityKeyId is { } akid && subjectKeyId is { } skid && !akid.Span.SequenceEqual(skid.Span))
        {
            // An explicit key-identifier mismatch rules the pairing out, even if the subject names match.
            return false;
        }

        // Reached only after the name, time and key-identifier checks have passed.
        return VerifySignature(cert, candidate);
    }

    /// <summary>Finds an issuer for <paramref name="cert"/> within a collection of candidate certificates.</summary>
    public static X509Certificate2? FindIssuer(IEnumerable<X509Certificate2> candidates, X509Certificate2 cert, DateTime nowUtc) => candidates.FirstOrDefault(c => IsIssuerOf(c, cert, nowUtc));

    /// <summary>
    /// Verifies the cryptographic signature of <paramref name="cert"/> (its TBSCertificate) made
    /// by the key of the certificate declared as its issuer.
    /// </summary>
    public static bool VerifySignature(X509Certificate2 cert, X509Certificate2 issuer)
    {
        try
        {
            // Certificate ::= SEQUENCE { tbsCertificate, signatureAlgorithm, signatureValue }
            var sequence = new AsnReader(cert.RawData, AsnEncodingRules.DER).ReadSequence();
            // The TBSCertificate is kept with its own tag and length, since the signature covers
            // those encoded bytes exactly as they appear.
            var tbs = sequence.PeekEncodedValue().ToArray();
            sequence.ReadEncodedValue();
            // Only the algorithm OID is read; any parameters in the AlgorithmIdentifier are
            // ignored.
            var signatureAlgorithm = sequence.ReadSequence().ReadObjectIdentifier();
            // The unused-bit count is discarded, and the contents are taken as the raw signature
            // bytes.
            var signature = sequence.ReadBitString(out _);
            if (signatureAlgorithm is null)
            {
                return false;
            }

            HashAlgorithmName hashName;
            RSASignaturePadding? rsaPadding = null;
            bool isRsaPss;
            // An algorithm outside this list makes the method return false instead of throwing.
            switch (signatureAlgorithm)
            {
                // sha256WithRSAEncryption
                case "1.2.840.113549.1.1.11":
                    hashName = HashAlgorithmName.SHA256; isRsaPss = false; break;
                // sha384WithRSAEncryption
                case "1.2.840.113549.1.1.12":
                    hashName = HashAlgorithmName.SHA384; isRsaPss = false; break;
                // sha512WithRSAEncryption
                case "1.2.840.113549.1.1.13":
                    hashName = HashAlgorithmName.SHA512; isRsaPss = false; break;
                // rsaPSS (SHA-256 assumed)
                case "1.2.840.113549.1.1.10":
                    hashName = HashAlgorithmName.SHA256; isRsaPss = true; break;
                // ecdsaWithSHA256
                case "1.2.840.10045.4.3.2":
                    hashName = HashAlgorithmName.SHA256; isRsaPss = false; break;
                // ecdsaWithSHA384
                case "1.2.840.10045.4.3.3":
                    hashName = HashAlgorithmName.SHA384; isRsaPss = false; break;
                // ecdsaWithSHA512
                case "1.2.840.10045.4.3.4":
                    hashName = HashAlgorithmName.SHA512; isRsaPss = false; break;
                // sha1WithRSAEncryption
                case "1.2.840.113549.1.1.5":
                    return false;
                default:
                    return false;
            }

            // RSA is tried first; an issuer with neither an RSA nor an ECDSA key falls through to
            // false.
            using var rsa = issuer.GetRSAPublicKey();
            if (rsa is not null)
            {
                rsaPadding = isRsaPss ? RSASignaturePadding.Pss : RSASignaturePadding.Pkcs1;
                return rsa.VerifyData(tbs, signature, hashName, rsaPadding);
            }

            using var ecdsa = issuer.GetECDsaPublicKey();
            if (ecdsa is not null)
            {
                // X.509 ECDSA signatures are a DER SEQUENCE of r and s, hence this format rather
                // than the fixed-size concatenation.
                return ecdsa.VerifyData(
                    tbs,
                    signature,
                    hashName,
                    DSASignatureFormat.Rfc3279DerSequence);
            }

            return false;
        }
        catch
        {
            // Malformed DER, a key that cannot be read or any cryptographic error counts as a
            // failed verification.
            return false;
        }
    }
}
