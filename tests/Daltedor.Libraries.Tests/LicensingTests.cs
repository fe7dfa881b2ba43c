/*
 * Drives LicenseService and SlsClient with a fake HTTP handler that answers every request alike, a
 * licence store in a temporary folder and a clock fixed at Now. Refused calls must leave the Free
 * edition with no contact recorded, and a planted licence file must not be honoured.
 * FreeEditionRules is checked on its own, SlsClient parses canned answers, and the loopback OIDC
 * sign-in is driven with raw TCP connections.
 */
using System.Net;
using System.Text;
using Daltedor.Core.Fiscalization;
using Daltedor.Licensing;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Signers;
using Org.BouncyCastle.Security;

namespace Daltedor.Libraries.Tests;

/// <summary>
/// The licence service against a licence server that can't be had here (every call answered by a
/// fake handler), and the Free edition rules that then decide.
/// </summary>
public sealed class LicensingTests : IDisposable
{
    /// <summary>
    /// Fed to the service as its clock and to FreeEditionRules, so expected states and dates don't
    /// move with the wall clock.
    /// </summary>
    private static readonly DateTime Now = new(2026, 12, 18, 12, 0, 0, DateTimeKind.Utc);
    private readonly string _dataDirectory = Directory.CreateTempSubdirectory("daltedor-licence-").FullName;
    /// <summary>
    /// Given to both the store and the service, so a saved licence belongs to the device the
    /// service checks.
    /// </summary>
    private readonly string _fingerprint = DeviceFingerprint.Compute();

    public void Dispose() => Directory.Delete(_dataDirectory, recursive: true);

    /// <summary>
    /// Every request gets the same status and body whatever its path; Paths records each absolute
    /// path for assertions on the endpoints called.
    /// </summary>
    private sealed class Answering(HttpStatusCode status, string body) : HttpMessageHandler
    {
        public List<string> Paths { get; } = [];

        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            Paths.Add(request.RequestUri!.AbsolutePath);
            return Task.FromResult(new HttpResponseMessage(status) { Content = new StringContent(body, Encoding.UTF8, "application/json") });
        }
    }

    /// <summary>
    /// The last argument is the clock the service reads, always Now.
    /// </summary>
    private LicenseService Service(HttpMessageHandler handler) => new(
        new SlsClient(new HttpClient(handler) { BaseAddress = new Uri("https://sls.vendor.example/") }),
        new LicenseStore(_dataDirectory, _fingerprint),
        new LicenseTokenVerifier(),
        _fingerprint,
        new LicenseService.FreeRegistration("xpos-esdc", "device-key", "1.0"),
        () => new DateTimeOffset(Now));

    [Fact]
    public async Task A_licence_server_that_refuses_every_call_leaves_the_free_edition_and_its_no_contact_limit()
    {
        var refusing = new Answering(HttpStatusCode.Forbidden, "{\"message\":\"refused\"}");
        var license = Service(refusing);
        await license.InitializeAsync();

        Assert.False(await license.EnsureLicensedAsync());
        var (ok, info, status, _) = await license.ActivateWithKeyAsync("PRO-KEY-1");
        Assert.False(ok);
        Assert.Equal("refused", info);
        Assert.Equal(403, status);
        Assert.Contains("/api/v1/register", refusing.Paths);
        Assert.False(license.HoldsPro);
        Assert.False(license.State.IsActivated);
        Assert.Null(license.LastContactUtc);

        // With no contact on record the check falls back to an install date one day past
        // NoContactLimit before Now, so Evaluate blocks for NoContact; a turnover of 10 keeps the
        // cap out of it.
        var installedLongAgo = Now - FreeEditionRules.NoContactLimit - TimeSpan.FromDays(1);
        var rules = FreeEditionRules.Evaluate(Now, license.LastContactUtc?.UtcDateTime ?? installedLongAgo, null, 10m);
        Assert.Equal(FreeLimitState.Blocked, rules.State);
        Assert.Equal(FreeLimitReason.NoContact, rules.Reason);
    }

    [Fact]
    public async Task A_planted_licence_file_neither_gives_pro_nor_counts_as_a_contact()
    {
        // The stored record claims a Pro token and a contact at Now, but its token is signed by a
        // freshly generated key.
        new LicenseStore(_dataDirectory, _fingerprint).Save(new StoredLicense(_fingerprint, ForeignProToken(_fingerprint), Now, Now));
        var license = Service(new Answering(HttpStatusCode.Forbidden, "{\"message\":\"refused\"}"));
        await license.InitializeAsync();

        Assert.Null(license.LastContactUtc);
        Assert.False(license.HoldsPro);
        Assert.False(license.State.IsActivated);
    }

    [Fact]
    public void The_free_rules_warn_over_the_cap_then_block_sales_but_not_refunds_copies_or_training()
    {
        var recentContact = Now.AddDays(-1);
        var over = FreeEditionRules.TurnoverCap + 1m;

        Assert.Equal(FreeLimitState.Ok, FreeEditionRules.Evaluate(Now, recentContact, null, FreeEditionRules.TurnoverCap - 1m).State);

        var warning = FreeEditionRules.Evaluate(Now, recentContact, Now.AddDays(-1), over);
        Assert.Equal(FreeLimitState.Warning, warning.State);
        Assert.Equal(FreeLimitReason.Turnover, warning.Reason);
        // Over since a day ago: blocking starts at that date plus OverCapGrace, and DaysLeft is
        // one fewer than the grace days because one has passed.
        Assert.Equal(Now.AddDays(-1) + FreeEditionRules.OverCapGrace, warning.BlockFromUtc);
        Assert.Equal((int)FreeEditionRules.OverCapGrace.TotalDays - 1, warning.DaysLeft(Now));

        var blocked = FreeEditionRules.Evaluate(Now, recentContact, Now - FreeEditionRules.OverCapGrace, over);
        Assert.Equal(FreeLimitState.Blocked, blocked.State);
        Assert.Equal(FreeLimitReason.Turnover, blocked.Reason);
        // IsLimited takes no state; it names which invoices a block applies to: sales of Normal
        // and Advance, not refunds, copies or training.
        Assert.True(FreeEditionRules.IsLimited(DaltedorInvoiceType.Normal, DaltedorTransactionType.Sale));
        Assert.True(FreeEditionRules.IsLimited(DaltedorInvoiceType.Advance, DaltedorTransactionType.Sale));
        Assert.False(FreeEditionRules.IsLimited(DaltedorInvoiceType.Normal, DaltedorTransactionType.Refund));
        Assert.False(FreeEditionRules.IsLimited(DaltedorInvoiceType.Copy, DaltedorTransactionType.Sale));
        Assert.False(FreeEditionRules.IsLimited(DaltedorInvoiceType.Training, DaltedorTransactionType.Sale));
    }

    [Fact]
    public async Task The_seat_listing_of_an_unlimited_licence_keeps_its_seats()
    {
        // An unlimited licence sends null for seat_limit and seats_in_use; the test expects both
        // activations kept and SeatsInUse taken as their count, 2.
        var sls = new SlsClient(new HttpClient(new Answering(HttpStatusCode.OK,
            "{\"seat_limit\":null,\"seats_in_use\":null,\"activations\":[" +
            "{\"label\":\"Till 1\",\"device_fingerprint\":\"fp-1\"},{\"label\":\"Till 2\",\"device_fingerprint\":\"fp-2\"}]}"))
        { BaseAddress = new Uri("https://sls.vendor.example/") });

        var listing = await sls.ListActivationsAsync("PRO-KEY-1");

        Assert.True(listing.Ok, listing.Error);
        Assert.Equal(["fp-1", "fp-2"], listing.Seats.Select(s => s.DeviceFingerprint));
        Assert.Equal(2, listing.SeatsInUse);
    }

    [Fact]
    public async Task A_filed_turnover_row_with_a_year_in_quotes_is_dropped_and_the_others_kept()
    {
        // The first entry's year is a JSON string; only that row is dropped, and the second, 10
        // sales less 1 refund giving total_net 9, is parsed.
        var sls = new SlsClient(new HttpClient(new Answering(HttpStatusCode.OK,
            "{\"entries\":[{\"tin\":\"123456789\",\"year\":\"2026\",\"total_net\":5}," +
            "{\"tin\":\"123456789\",\"year\":2026,\"device_sales\":10,\"device_refunds\":1,\"total_net\":9}]}"))
        { BaseAddress = new Uri("https://sls.vendor.example/") });

        var filed = await sls.ReportTurnoverAsync(_fingerprint, "TILL-1", "1.0", null, [("123456789", 2026, 10m, 1m)]);

        Assert.NotNull(filed);
        var row = Assert.Single(filed);
        Assert.Equal(2026, row.Year);
        Assert.Equal(9m, row.TotalNet);
    }

    [Fact]
    public async Task Sign_in_takes_the_callback_while_an_earlier_loopback_connection_stays_silent()
    {
        int Free() { var l = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0); l.Start(); var p = ((IPEndPoint)l.LocalEndpoint).Port; l.Stop(); return p; }
        // Binding port 0 lets the OS pick a free port, which is released again; this one becomes
        // the redirect listener's port.
        int port = Free();
        // The issuer's port is closed, so discovery falls back to the conventional paths at once.
        var signIn = new DefyAccountSignIn(new OidcConfig($"http://127.0.0.1:{Free()}", "xpos-esdc", [port])) { Timeout = TimeSpan.FromSeconds(15) };
        // Started but not awaited, so the listener comes up while the test connects to it.
        var result = signIn.SignInAsync();

        using var silent = new System.Net.Sockets.TcpClient();
        // Retries every 100 ms; once i reaches 50 the filter stops matching and the
        // SocketException fails the test.
        for (var i = 0; ; i++)
        {
            try { await silent.ConnectAsync(IPAddress.Loopback, port); break; }
            catch (System.Net.Sockets.SocketException) when (i < 50) { await Task.Delay(100); }
        }
        // The silent connection stays open and sends nothing; the pause puts the real callback
        // well after it.
        await Task.Delay(500);
        using var callback = new System.Net.Sockets.TcpClient();
        await callback.ConnectAsync(IPAddress.Loopback, port);
        // A raw HTTP request carrying error=access_denied on the callback path, which the sign-in
        // must report as declined.
        await callback.GetStream().WriteAsync(Encoding.ASCII.GetBytes("GET /callback?error=access_denied HTTP/1.1\r\nHost: 127.0.0.1\r\n\r\n"));

        var signedIn = await result;
        Assert.False(signedIn.Ok);
        Assert.Equal("Sign-in was declined.", signedIn.Error);
    }

    /// <summary>A well-formed Pro token for this device, signed with a key that is not the built-in one.</summary>
    private static string ForeignProToken(string device)
    {
        // A fresh Ed25519 pair on every call; exp lies 30 days after Now and device is the given
        // fingerprint.
        var generator = new Ed25519KeyPairGenerator();
        generator.Init(new Ed25519KeyGenerationParameters(new SecureRandom()));
        var pair = generator.GenerateKeyPair();
        var exp = new DateTimeOffset(Now).AddDays(30).ToUnixTimeSeconds();
        var header = B64Url(Encoding.UTF8.GetBytes("{\"alg\":\"EdDSA\",\"typ\":\"JWT\"}"));
        var payload = B64Url(Encoding.UTF8.GetBytes(
            $"{{\"product\":\"{LicenseTokenVerifier.ExpectedProduct}\",\"tier\":\"pro\",\"exp\":{exp},\"device\":\"{device}\",\"sub\":\"PRO-KEY-1\"}}"));
        var signer = new Ed25519Signer();
        signer.Init(true, (Ed25519PrivateKeyParameters)pair.Private);
        var signed = Encoding.ASCII.GetBytes($"{header}.{payload}");
        signer.BlockUpdate(signed, 0, signed.Length);
        return $"{header}.{payload}.{B64Url(signer.GenerateSignature())}";
    }

    private static string B64Url(byte[] data) => Convert.ToBase64String(data).TrimEnd('=').Replace('+', '-').Replace('/', '_');
}
