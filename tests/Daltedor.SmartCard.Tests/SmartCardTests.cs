/*
 * Exercises the smart-card layer on the stubs' PC/SC card and a SoftHSM2 token. It covers reader
 * discovery, a secure-element session for PIN tries and invoice signing, and RSA signing through
 * PKCS#11. The card's reader name and PIN come from card.json, read once into static fields, and
 * each secure-element test opens its own session.
 */
using System.Buffers.Binary;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text.Json;
using Daltedor.Configuration;
using Daltedor.SmartCard;
using Daltedor.SmartCard.SecureElement;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Extensions.Options;

namespace Daltedor.SmartCard.Tests;

/// <summary>
/// Runs against the stand-in card of stubs/PCSC and the SoftHSM2 token; both need
/// `bash stubs/make-certs.sh` to have run.
/// </summary>
public sealed class SmartCardTests
{
    private static readonly string Stubs = FindStubs();
    /// <summary>
    /// The parsed document is never disposed, which keeps this RootElement valid for the static Pin
    /// and the tests.
    /// </summary>
    private static readonly JsonElement Card = JsonDocument.Parse(File.ReadAllText(Path.Combine(Stubs, "PCSC", "card.json"))).RootElement;
    private static string Pin => Card.GetProperty("Pin").GetString()!;

    /// <summary>
    /// Each call makes a new service with default options and its own CardAccessLock.
    /// </summary>
    private static ISecureElementService SecureElement()
        => new PcscSecureElementService(new CardAccessLock(), Options.Create(new DaltedorOptions()), NullLogger<PcscSecureElementService>.Instance);

    [Fact]
    public void Readers_are_listed_and_the_card_is_found()
    {
        var service = new PcscSmartCardService(NullLogger<PcscSmartCardService>.Instance);
        string reader = Card.GetProperty("Reader").GetString()!;

        Assert.Contains(reader, service.ListReaders());
        SmartCardInfo info = Assert.Single(service.DiscoverCards(), c => c.ReaderName == reader);
        Assert.True(info.CardPresent);
        Assert.False(string.IsNullOrEmpty(info.Atr));
        Assert.True(service.IsCardPresent(reader));
    }

    [Fact]
    public void A_wrong_pin_lowers_the_tries_and_the_right_pin_verifies()
    {
        using var session = SecureElement().OpenSession();
        int before = session.GetPinTriesLeft();
        // Any PIN other than the real one is wrong, so 1111 is used only when the real PIN is
        // 0000.
        string wrong = Pin == "0000" ? "1111" : "0000";

        var ex = Assert.Throws<SecureElementException>(() => session.VerifyPin(wrong));
        Assert.Equal(2100, ex.PosCode);
        Assert.Equal(before - 1, session.GetPinTriesLeft());

        session.VerifyPin(Pin);
        // A correct PIN restores the count read before the wrong attempt.
        Assert.Equal(before, session.GetPinTriesLeft());
    }

    [Fact]
    public void A_signed_invoice_is_read_back_by_GetLastSignedInvoice()
    {
        using var session = SecureElement().OpenSession();
        session.VerifyPin(Pin);

        // time(8) TIN(20) buyer(20) invoice type(1) transaction type(1) amount(7) tax-item count(1)
        var request = new byte[58];
        // Milliseconds since the Unix epoch, big-endian, fill bytes 0 to 7; the TIN then sits
        // right-aligned in its 20-byte field, starting at 28 - 9 = 19.
        BinaryPrimitives.WriteInt64BigEndian(request, DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
        "500012345"u8.CopyTo(request.AsSpan(28 - 9));
        request[56] = 0x10; // 16 / 10 000

        byte[] signed = session.SignInvoice(request);
        byte[] lastSigned = session.GetLastSignedInvoice();

        Assert.Equal(signed, lastSigned);
        // The first 57 bytes, time through amount, come back as sent; the last request byte, the
        // tax-item count, is not compared.
        Assert.Equal(request[..57], lastSigned[..57]);
        using var cert = X509CertificateLoader.LoadCertificate(session.ExportCertificate());
        using RSA key = cert.GetRSAPublicKey()!;
        // The card certificate's RSA key verifies a 256-byte PKCS#1 signature at offset 321 over
        // the 321 bytes before it.
        Assert.True(key.VerifyData(lastSigned.AsSpan(0, 321), lastSigned.AsSpan(321, 256), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1));
    }

    [Fact]
    public void The_pkcs11_session_signs_a_hash_that_verifies_with_the_card_certificate()
    {
        // SoftHSM2 reads its configuration from the process environment.
        setenv("SOFTHSM2_CONF", Path.Combine(Stubs, "certs", "softhsm2.conf"), 1);
        // The module path points the provider at SoftHSM2's library; the other options stay at
        // their defaults.
        var options = Options.Create(new DaltedorOptions { Pkcs11ModulePath = "/usr/lib/softhsm/libsofthsm2.so" });
        var provider = new Pkcs11KeyProvider(options, NullLogger<Pkcs11KeyProvider>.Instance);
        byte[] hash = SHA256.HashData("invoice"u8);

        using ISmartCardSession session = provider.OpenSession(Pin.ToCharArray());
        byte[] signature = session.SignRsa(hash, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);

        using var cert = X509CertificateLoader.LoadCertificate(session.GetCertificateDer());
        using RSA key = cert.GetRSAPublicKey()!;
        Assert.True(key.VerifyHash(hash, signature, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1));
        // The certificate read over PKCS#11 must be the same as the PEM in stubs/certs.
        Assert.Equal(File.ReadAllText(Path.Combine(Stubs, "certs", "card.pem")).Trim(), cert.ExportCertificatePem().Trim());
    }

    [DllImport("libc")]
    private static extern int setenv(string name, string value, int overwrite);

    private static string FindStubs()
    {
        for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir is not null; dir = dir.Parent)
        {
            // Walks up from the test binaries to the first folder holding stubs/PCSC/card.json;
            // the root's null parent ends the search.
            if (File.Exists(Path.Combine(dir.FullName, "stubs", "PCSC", "card.json"))) return Path.Combine(dir.FullName, "stubs");
        }

        throw new InvalidOperationException("stubs/PCSC/card.json not found above the test folder.");
    }
}
