/*
 * Base class for the core tests. Each instance builds the Daltedor service container over its own
 * temporary data directory, adds the test licence service, opens a card session to read the
 * certificate, and seeds one VAT rate group for that UID. A static constructor runs once per
 * process: it creates the test PKI if it is missing and copies the card settings and keys into a
 * private temporary folder. It then points PCSC_CARD_SETTINGS at that copy and removes the folder
 * at process exit. Parallel test runs are off because every test shares that card and that
 * environment variable. Helpers build a one-line cash invoice and sign it through the POS service.
 */
using System.Diagnostics;
using Daltedor.Core.Commands;
using Daltedor.Core.Fiscalization;
using Daltedor.Core.Pos;
using Daltedor.Core.Reports;
using Daltedor.SmartCard.SecureElement;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Daltedor.Core.Tests;

/// <summary>
/// Each test gets its own data directory and the container Daltedor.Api builds (AddDaltedor); all share one
/// private copy of the stand-in card (stubs/PCSC) and its keys (stubs/certs).
/// </summary>
public abstract class CoreTest : IDisposable
{
    protected const string Pin = "1234";
    protected const string UrlPrefix = "https://verify.example/v/?vl=";
    /// <summary>
    /// The copied certs folder; tests read taxcore.key from it to open audit data.
    /// </summary>
    protected static readonly string CardDir;
    protected readonly string DataDir = Directory.CreateTempSubdirectory("daltedor-core-").FullName;
    protected readonly ServiceProvider Services;
    protected readonly TaxCoreCertificateInfo Cert;

    static CoreTest() => CardDir = SetUpCard();

    protected CoreTest()
    {
        var config = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string?>
        {
            ["Daltedor:DataDirectory"] = DataDir,
        }).Build();
        var services = new ServiceCollection().AddLogging();
        services.AddDaltedor(config);
        TestLicensing.Add(services);
        // ValidateOnBuild makes a missing or mis-scoped registration fail here instead of inside a
        // test.
        Services = services.BuildServiceProvider(new ServiceProviderOptions { ValidateOnBuild = true });
        // The session is disposed once the certificate is read, so the tests open their own
        // sessions when they need one.
        using (var session = Get<ISecureElementService>().OpenSession())
            Cert = TaxCoreCertificate.Parse(session.ExportCertificate());
        // Seeds VatGroup under the card's UID, so signing has an active rate for label A.
        Get<ITaxRateStore>().UpdateTaxRateGroups([VatGroup], Cert.Uid);
    }

    protected T Get<T>() where T : notnull => Services.GetRequiredService<T>();

    /// <summary>One category, tax included in the price: label A at 15 %.</summary>
    protected static DaltedorTaxRateGroup VatGroup => new()
    {
        GroupId = 7,
        ValidFrom = new DateTime(2020, 1, 1, 0, 0, 0, DateTimeKind.Utc),
        TaxCategories =
        [
            new() { CategoryId = 1, Name = "VAT", CategoryType = DaltedorCategoryType.TaxOnTotal, OrderId = 1,
                TaxRates = [new() { Label = 'A', Rate = 15m }] },
        ],
    };

    /// <summary>
    /// One line of quantity 2 at half the amount each, paid in full in cash, so the totals agree;
    /// for example, 20 gives two items at 10 and a payment of 20.
    /// </summary>
    protected static PosInvoiceRequest Invoice(decimal amount, DaltedorTransactionType txn = DaltedorTransactionType.Sale,
        string? referent = null) => new()
    {
        InvoiceType = DaltedorInvoiceType.Normal,
        TransactionType = txn,
        Cashier = "Ana",
        ReferentDocumentNumber = referent,
        Items = [new PosItem { Name = "Bread", Quantity = 2, UnitPrice = amount / 2, TotalAmount = amount, Labels = ['A'] }],
        Payment = [new PosPayment { PaymentType = DaltedorPaymentType.Cash, Amount = amount }],
    };

    /// <summary>
    /// Signs with the fixed PIN, certificate and URL prefix; a requestId, when given, lets the
    /// recovery store map it back to the invoice.
    /// </summary>
    protected PosInvoiceResult Sign(PosInvoiceRequest request, string? requestId = null)
        => Get<IPosInvoiceService>().CreateInvoice(request, Pin.ToCharArray(), Cert, UrlPrefix, null, "en-US", "FJD", requestId);

    protected ISecureElementSession OpenSession() => Get<ISecureElementService>().OpenSession();

    private static string FindRepo()
    {
        // Walks up from the test binaries' folder until a directory holds stubs/make-certs.sh, and
        // takes that as the repository root.
        for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
            if (File.Exists(Path.Combine(dir.FullName, "stubs", "make-certs.sh"))) return dir.FullName;
        throw new InvalidOperationException("Repository root (stubs/make-certs.sh) not found.");
    }

    /// <summary>Makes the test PKI once, then gives the tests a card of their own (state and keys).</summary>
    private static string SetUpCard()
    {
        var repo = FindRepo();
        // The script runs only when ca.pem is absent, so certificates are generated once and
        // reused afterwards.
        if (!File.Exists(Path.Combine(repo, "stubs", "certs", "ca.pem")))
            Process.Start(new ProcessStartInfo("bash", [Path.Combine(repo, "stubs", "make-certs.sh")]))!.WaitForExit();
        var root = Directory.CreateTempSubdirectory("daltedor-card-").FullName;
        Directory.CreateDirectory(Path.Combine(root, "PCSC"));
        File.Copy(Path.Combine(repo, "stubs", "PCSC", "card.json"), Path.Combine(root, "PCSC", "card.json"));
        Directory.CreateDirectory(Path.Combine(root, "certs"));
        // card-state.json is not copied, so this run's card starts without any saved state from
        // the repository.
        foreach (var file in Directory.GetFiles(Path.Combine(repo, "stubs", "certs")).Where(f => !f.EndsWith("card-state.json")))
            File.Copy(file, Path.Combine(root, "certs", Path.GetFileName(file)));
        Environment.SetEnvironmentVariable("PCSC_CARD_SETTINGS", Path.Combine(root, "PCSC", "card.json"));
        AppDomain.CurrentDomain.ProcessExit += (_, _) => Directory.Delete(root, true);
        return Path.Combine(root, "certs");
    }

    public void Dispose()
    {
        // The provider is disposed before the folder is deleted, so services holding files there
        // let go of them first.
        Services.Dispose();
        try { Directory.Delete(DataDir, true); } catch (IOException) { }
    }
}
