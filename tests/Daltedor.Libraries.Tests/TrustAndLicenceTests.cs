/*
 * Checks two verifiers with material made on the spot. A CustomCa trust policy, built from
 * configuration around a fresh CA file, must accept a server certificate that CA issued for the
 * matching host. It must refuse a wrong host or a foreign CA. LicenseTokenVerifier must refuse a
 * well-formed Pro token signed by a freshly generated Ed25519 key through every verify method.
 */
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Daltedor.Configuration;
using Daltedor.Licensing;
using Daltedor.Security;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Signers;
using Org.BouncyCastle.Security;

namespace Daltedor.Libraries.Tests;

public sealed class TrustAndLicenceTests : IDisposable
{
    private readonly string _dataDirectory = Directory.CreateTempSubdirectory("daltedor-trust-").FullName;

    public void Dispose() => Directory.Delete(_dataDirectory, recursive: true);

    /// <summary>
    /// A P-256 self-signed CA, marked as a CA with no path length limit and allowed to sign
    /// certificates; it is valid from a day back for a year.
    /// </summary>
    private static X509Certificate2 MakeCa(string name)
    {
        using var key = ECDsa.Create(ECCurve.NamedCurves.nistP256);
        var request = new CertificateRequest($"CN={name}", key, HashAlgorithmName.SHA256);
        request.CertificateExtensions.Add(new X509BasicConstraintsExtension(true, false, 0, true));
        request.CertificateExtensions.Add(new X509KeyUsageExtension(X509KeyUsageFlags.KeyCertSign, true));
        request.CertificateExtensions.Add(new X509SubjectKeyIdentifierExtension(request.PublicKey, false));
        return request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(1));
    }

    /// <summary>
    /// A leaf for host, named in its subject alternative name and signed by ca, which must hold its
    /// private key as MakeCa's result does. An 8-byte random serial and 30-day validity keep it
    /// inside the CA's span.
    /// </summary>
    private static X509Certificate2 MakeServer(X509Certificate2 ca, string host)
    {
        using var key = ECDsa.Create(ECCurve.NamedCurves.nistP256);
        var request = new CertificateRequest($"CN={host}", key, HashAlgorithmName.SHA256);
        var san = new SubjectAlternativeNameBuilder();
        san.AddDnsName(host);
        request.CertificateExtensions.Add(san.Build());
        return request.Create(ca, DateTimeOffset.UtcNow.AddHours(-1), DateTimeOffset.UtcNow.AddDays(30), RandomNumberGenerator.GetBytes(8));
    }

    [Fact]
    public void The_custom_ca_policy_accepts_a_chain_to_the_configured_ca_and_refuses_a_foreign_one()
    {
        using var ca = MakeCa("Test TaxCore CA");
        using var foreignCa = MakeCa("Foreign CA");
        var caPath = Path.Combine(_dataDirectory, "ca.pem");
        File.WriteAllText(caPath, ca.ExportCertificatePem());
        var configuration = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string?>
        {
            ["Daltedor:DataDirectory"] = _dataDirectory,
            ["Daltedor:TrustMode"] = "CustomCa",
            ["Daltedor:TrustedCaCertificatePath"] = caPath,
        }).Build();
        using var provider = new ServiceCollection().AddLogging().AddDaltedorConfiguration(configuration)
            .AddDaltedorSecurity().BuildServiceProvider();
        var policy = provider.GetRequiredService<IServerTrustPolicy>();

        using var good = MakeServer(ca, "taxcore.local");
        using var foreign = MakeServer(foreignCa, "taxcore.local");

        // The empty array gives no extra chain certificates; the same good certificate fails for
        // other.local, so the host name is checked as well as the chain.
        Assert.True(policy.Evaluate("taxcore.local", good, []).Trusted);
        Assert.False(policy.Evaluate("other.local", good, []).Trusted);
        Assert.False(policy.Evaluate("taxcore.local", foreign, []).Trusted);
    }

    [Fact]
    public void A_licence_token_not_signed_by_the_built_in_key_is_refused()
    {
        var generator = new Ed25519KeyPairGenerator();
        generator.Init(new Ed25519KeyGenerationParameters(new SecureRandom()));
        var pair = generator.GenerateKeyPair();
        // The token has the usual shape: an EdDSA header, product, tier pro, a 30-day exp, device
        // and key claims, and a signature over the ASCII header.payload.
        var exp = DateTimeOffset.UtcNow.AddDays(30).ToUnixTimeSeconds();
        var header = B64Url(Encoding.UTF8.GetBytes("{\"alg\":\"EdDSA\",\"typ\":\"JWT\"}"));
        var payload = B64Url(Encoding.UTF8.GetBytes(
            $"{{\"product\":\"{LicenseTokenVerifier.ExpectedProduct}\",\"tier\":\"pro\",\"exp\":{exp},\"device\":\"dev-1\",\"license_key\":\"K-1\"}}"));
        var signer = new Ed25519Signer();
        signer.Init(true, (Ed25519PrivateKeyParameters)pair.Private);
        var signed = Encoding.ASCII.GetBytes($"{header}.{payload}");
        signer.BlockUpdate(signed, 0, signed.Length);
        var token = $"{header}.{payload}.{B64Url(signer.GenerateSignature())}";

        var verifier = new LicenseTokenVerifier();

        // The bad signature is refused whether expiry is checked, ignored or paired with the
        // matching device, and a string with no token structure is refused too.
        Assert.Null(verifier.Verify(token));
        Assert.Null(verifier.VerifyIgnoringExpiry(token));
        Assert.Null(verifier.VerifyForDevice(token, "dev-1"));
        Assert.Null(verifier.Verify("not-a-token"));
    }

    private static string B64Url(byte[] data) => Convert.ToBase64String(data).TrimEnd('=').Replace('+', '-').Replace('/', '_');
}
