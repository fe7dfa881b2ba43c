using System.Security.Authentication;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json;
using Daltedor.Configuration;
using Daltedor.Networking;
using Daltedor.Security;
using Daltedor.SmartCard;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace Daltedor.Libraries.Tests;

/// <summary>The token and API clients against stubs/TaxCoreServer, with the card key in SoftHSM2.</summary>
[Collection(TaxCoreCollection.Name)]
public sealed class TaxCoreClientTests : IDisposable
{
    /// <summary>
    /// The Type of the command the online-status answer must carry once a proof of audit has
    /// started.
    /// </summary>
    private const int ForwardProofOfAudit = 4;
    private readonly TaxCoreStandIn _standIn;
    private readonly string _dataDirectory = Directory.CreateTempSubdirectory("daltedor-taxcore-").FullName;
    /// <summary>
    /// Registered as the token provider instance, so setting Token changes the bearer the API
    /// client sends on its next request.
    /// </summary>
    private readonly HeldToken _held = new();

    public TaxCoreClientTests(TaxCoreStandIn standIn)
    {
        _standIn = standIn;
        // SoftHSM2 reads its configuration from the native environment, which Environment.SetEnvironmentVariable
        // does not change on Linux.
        setenv("SOFTHSM2_CONF", Path.Combine(standIn.Certs, "softhsm2.conf"), 1);
    }

    [System.Runtime.InteropServices.DllImport("libc")]
    private static extern int setenv(string name, string value, int overwrite);

    public void Dispose() => Directory.Delete(_dataDirectory, recursive: true);

    private sealed class HeldToken : ITaxCoreTokenProvider
    {
        public string? Token { get; set; }
        public string? GetCurrentToken() => Token;
    }

    private sealed record Command(Guid CommandId, int Type, string? Payload, string? Uid);

    private sealed record AuditAnswer(int Status);

    /// <summary>
    /// Only the trusted CA path varies, so a test can build a provider whose trust policy rejects
    /// the server's certificate.
    /// </summary>
    private ServiceProvider Build(string trustedCaPath)
    {
        var configuration = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string?>
        {
            ["Daltedor:DataDirectory"] = _dataDirectory,
            ["Daltedor:Host"] = "localhost",
            ["Daltedor:Port"] = TaxCoreStandIn.Port.ToString(),
            ["Daltedor:TrustMode"] = "CustomCa",
            ["Daltedor:TrustedCaCertificatePath"] = trustedCaPath,
            ["Daltedor:Pkcs11ModulePath"] = "/usr/lib/softhsm/libsofthsm2.so",
        }).Build();
        return new ServiceCollection().AddLogging().AddDaltedorConfiguration(configuration).AddDaltedorSecurity()
            .AddDaltedorNetworking()
            .AddSingleton<ITaxCoreTokenProvider>(_held)
            .AddSingleton<ISmartCardKeyProvider, Pkcs11KeyProvider>()
            .BuildServiceProvider();
    }

    /// <summary>
    /// Reads the PIN from the stubs' card.json, so it always matches that card.
    /// </summary>
    private string CardPin()
    {
        using var card = JsonDocument.Parse(File.ReadAllText(Path.Combine(_standIn.Stubs, "PCSC", "card.json")));
        return card.RootElement.GetProperty("Pin").GetString()!;
    }

    private async Task<DaltedorTokenResponse> TokenAsync(ServiceProvider provider)
    {
        // The session is disposed when the method returns, after the token request has completed.
        using var session = provider.GetRequiredService<ISmartCardKeyProvider>().OpenSession(CardPin().ToCharArray());
        return await provider.GetRequiredService<IDaltedorTokenClient>().GetTokenAsync(session);
    }

    [Fact]
    public async Task The_token_client_gets_a_token_from_the_stand_in_with_the_card_key()
    {
        using var provider = Build(Path.Combine(_standIn.Certs, "ca.pem"));

        var response = await TokenAsync(provider);

        Assert.False(string.IsNullOrEmpty(response.Token.Token));
        Assert.True(response.Token.ExpiresAt.ToUniversalTime() > DateTime.UtcNow);
        Assert.True(response.Diagnostics?.ServerTrusted);
    }

    [Fact]
    public async Task The_api_client_gets_its_status_commands_audit_and_audit_proof_answers_from_the_stand_in()
    {
        using var provider = Build(Path.Combine(_standIn.Certs, "ca.pem"));
        _held.Token = (await TokenAsync(provider)).Token.Token;
        var api = provider.GetRequiredService<IDaltedorApiClient>();

        // The initialization commands must be non-empty; the first is then acknowledged as
        // processed.
        var commands = await api.GetAsync<Command[]>(EndpointUrls.GetInitializationCommands);
        Assert.NotNull(commands);
        Assert.NotEmpty(commands);
        Assert.True(await api.NotifyCommandProcessedAsync(commands[0].CommandId, true));

        using var taxCore = RSA.Create();
        taxCore.ImportFromPem(File.ReadAllText(Path.Combine(_standIn.Certs, "taxcore.pem")));
        using var aes = Aes.Create();
        // The AES key and IV are each RSA-encrypted with PKCS#1 padding under TaxCore's public
        // key, and the JSON payload is AES-CBC with PKCS#7; the invoice number goes in the clear,
        // and Status 0 is expected back.
        var package = new
        {
            key = taxCore.Encrypt(aes.Key, RSAEncryptionPadding.Pkcs1),
            iv = taxCore.Encrypt(aes.IV, RSAEncryptionPadding.Pkcs1),
            payload = aes.EncryptCbc(Encoding.UTF8.GetBytes("{\"invoiceNumber\":\"T-1\"}"), aes.IV, PaddingMode.PKCS7),
            invoicenumber = "T-1",
        };
        var audit = await api.PostAsync<object, AuditAnswer>(EndpointUrls.SubmitAuditData, package);
        Assert.Equal(0, audit?.Status);

        // A Start Audit answer as the stand-in card gives it (stubs/PCSC): one RSA-OAEP-SHA256 block for TaxCore.
        var auditRequest = taxCore.Encrypt(RandomNumberGenerator.GetBytes(32), RSAEncryptionPadding.OaepSHA256);
        // sum and limit go as unsigned 64-bit numbers, and the encrypted audit request as base64.
        Assert.True(await api.PostAsync(EndpointUrls.StartProofOfAudit,
            new { sum = 10UL, limit = 5000UL, auditRequestPayload = Convert.ToBase64String(auditRequest) }));

        // Online status is sent after the proof of audit started, and the returned commands must
        // include the forward of it.
        var status = await api.PutAsync<bool, Command[]>(EndpointUrls.OnlineStatus, true);
        Assert.Contains(status!, c => c.Type == ForwardProofOfAudit);
    }

    [Fact]
    public async Task The_clients_send_the_bearer_token_and_refuse_a_server_the_trust_policy_rejects()
    {
        using (var provider = Build(Path.Combine(_standIn.Certs, "ca.pem")))
        {
            var api = provider.GetRequiredService<IDaltedorApiClient>();
            // Without a token the request fails, and it succeeds once one is held, which shows the
            // client sends the held token.
            _held.Token = null;
            await Assert.ThrowsAsync<HttpRequestException>(() => api.GetAsync<Command[]>(EndpointUrls.GetInitializationCommands));
            _held.Token = (await TokenAsync(provider)).Token.Token;
            Assert.NotNull(await api.GetAsync<Command[]>(EndpointUrls.GetInitializationCommands));
        }

        // A fresh self-signed CA, written to the temporary folder and configured as the trusted
        // CA, so the server's chain can't lead to it.
        var foreignCa = Path.Combine(_dataDirectory, "foreign-ca.pem");
        using (var key = ECDsa.Create(ECCurve.NamedCurves.nistP256))
        {
            var request = new System.Security.Cryptography.X509Certificates.CertificateRequest("CN=Foreign CA", key, HashAlgorithmName.SHA256);
            request.CertificateExtensions.Add(new X509BasicConstraintsExtension(true, false, 0, true));
            using var ca = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(1));
            File.WriteAllText(foreignCa, ca.ExportCertificatePem());
        }
        using (var provider = Build(foreignCa))
        {
            var refused = await Assert.ThrowsAsync<HttpRequestException>(
                () => provider.GetRequiredService<IDaltedorApiClient>().GetAsync<Command[]>(EndpointUrls.GetInitializationCommands));
            // The API client surfaces the TLS refusal as an AuthenticationException inside the
            // HttpRequestException.
            Assert.IsAssignableFrom<AuthenticationException>(refused.InnerException);

            // The token client throws its own exception instead, whose diagnostics record that the
            // server was not trusted.
            var tokenRefused = await Assert.ThrowsAsync<DaltedorRequestException>(() => TokenAsync(provider));
            Assert.False(tokenRefused.Diagnostics?.ServerTrusted);
        }
    }
}
