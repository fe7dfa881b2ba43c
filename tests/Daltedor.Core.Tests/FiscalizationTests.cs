/*
 * Tests invoice signing end to end through the POS service and the card. They cover receipt
 * counters and numbering, the verification URL and QR image, the journal text and PDF, the stored
 * record, and recovery by request ID. Validation tests show that a refused request throws with
 * field-level codes and stores neither an invoice record nor a pending sign. The recovery test
 * leaves a pending sign whose card signature was never stored. It checks that new signing is
 * blocked until ReconcilePending stores that invoice. Another test decrypts a queued audit package
 * with TaxCore's key and finds the invoice inside.
 */
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using Daltedor.Core.Fiscalization;
using Daltedor.Core.Journal;
using Daltedor.Core.Pos;
using Daltedor.Core.Reports;
using Daltedor.Core.Storage;
using Daltedor.Core.Time;

namespace Daltedor.Core.Tests;

public sealed class FiscalizationTests : CoreTest
{
    [Fact]
    public void Signing_an_invoice_on_the_card_gives_receipt_url_journal_and_stored_record()
    {
        // The request ID req-1 is recorded so the recovery store can map it back to this invoice.
        var first = Sign(Invoice(23m), requestId: "req-1");
        var result = Sign(Invoice(10m));
        var r = result.Receipt;

        // The card's reply is parsed: its total counter moves by one per signature.
        Assert.Equal(first.Receipt.TotalCounter + 1, r.TotalCounter);
        // The invoice number is the requested-by UID, the signed-by UID and the total counter;
        // here both UIDs are the card's.
        Assert.Equal($"{Cert.Uid}-{Cert.Uid}-{r.TotalCounter}", r.InvoiceNumber);
        // Transaction-type counter, a slash, the total counter and a suffix, for example 5/12NS.
        Assert.Equal($"{r.TransactionTypeCounter}/{r.TotalCounter}NS", r.InvoiceCounter);
        Assert.Equal(10m, r.TotalAmount);

        // The verification URL: version 3, requested-by and signed-by UIDs, ..., MD5 of the rest.
        var data = Convert.FromBase64String(WebUtility.UrlDecode(r.VerificationUrl[UrlPrefix.Length..]));
        Assert.Equal(3, data[0]);
        Assert.Equal(Cert.Uid + Cert.Uid, Encoding.ASCII.GetString(data, 1, 2 * Cert.Uid.Length));
        // The last 16 bytes must equal the MD5 of every byte before them.
        Assert.Equal(MD5.HashData(data[..^16]), data[^16..]);
        // The QR image is a GIF, recognised by its first four bytes.
        Assert.Equal("GIF8", Encoding.ASCII.GetString(Convert.FromBase64String(r.VerificationQrCodeBase64), 0, 4));

        // A label and value wider than the 40 columns run on to the next line.
        Assert.Contains(r.InvoiceNumber, result.JournalText.ReplaceLineEndings(""));
        Assert.Equal("%PDF", Encoding.ASCII.GetString(result.JournalPdf, 0, 4));
        Assert.Equal(10m, Get<IInvoiceRecordStore>().GetByNumber(r.InvoiceNumber)?.Amount);
        Assert.Equal(first.Receipt.InvoiceNumber, Get<IInvoiceRecoveryStore>().Get("req-1")?.InvoiceNumber);
    }

    [Fact]
    public void A_refused_request_reports_its_error_code_and_signs_nothing()
    {
        var request = Invoice(10m);
        // A missing payment is the only fault, so exactly one error is expected.
        request.Payment = null;

        var ex = Assert.Throws<InvoiceValidationException>(() => Sign(request));

        var error = Assert.Single(ex.Errors);
        Assert.Equal("payment", error.Field);
        Assert.Equal("2800", error.Code.ToCode());
        Assert.Equal(0, Get<IInvoiceRecordStore>().Count());
        // The pending store is empty, which shows the request was refused before any sign was
        // begun.
        Assert.Equal(0, Get<IPendingSignStore>().CountAll());
    }

    [Fact]
    public void A_refund_whose_referent_number_is_only_blanks_is_refused()
    {
        // A referent number of three spaces counts as missing.
        var ex = Assert.Throws<InvoiceValidationException>(() => Sign(Invoice(10m, DaltedorTransactionType.Refund, "   ")));

        Assert.Contains(new ValidationError("referentDocumentNumber", ValidationCode.FieldRequired), ex.Errors);
        Assert.Equal(0, Get<IInvoiceRecordStore>().Count());
    }

    [Fact]
    public void A_payment_list_of_plain_numbers_is_reported_per_index()
    {
        // Payment entries are a number and a string where objects are expected; each is reported
        // at its own index instead of failing the whole parse.
        var request = JsonSerializer.Deserialize<InvoiceRequestStringV3>(
            """{"invoiceType":"Normal","transactionType":"Sale","payment":[1,"cash"],"items":[{"name":"Bread","quantity":1,"unitPrice":5,"labels":["A"],"totalAmount":5}]}""",
            new JsonSerializerOptions(JsonSerializerDefaults.Web))!;

        InvoiceRequestParserV3.Parse(request, out var errors);

        Assert.Equal(
            [new ValidationError("payment[0]", ValidationCode.FieldValueInvalid), new ValidationError("payment[1]", ValidationCode.FieldValueInvalid)],
            errors);
    }

    [Fact]
    public void A_journal_header_line_that_fills_all_40_columns_is_kept_whole()
    {
        // The first part of this address, up to and including the comma, is exactly 40 characters,
        // so it fills a line and must not be broken early.
        var text = JournalGenerator.Create(new JournalModel { Tin = Cert.Tin, Address = "Bulevar kralja Aleksandra 73, lokal 12a, Beograd" });

        var lines = text.ReplaceLineEndings("\n").Split('\n');
        Assert.Contains("Bulevar kralja Aleksandra 73, lokal 12a,", lines);
        // The remainder wraps onto a following line, possibly padded, hence the Trim.
        Assert.Contains("Beograd", lines.Select(l => l.Trim()));
    }

    [Fact]
    public void A_sign_cut_short_after_the_card_signed_is_recovered_from_the_card()
    {
        // What CreateInvoice leaves when the process dies after the chip sign: the intent, and a
        // signature on the card that nothing has stored.
        var request = Invoice(12m);
        // Builds the same card request that CreateInvoice would, from the request's items, the
        // seeded group and the clock's current time.
        var planned = InvoiceGenerator.BuildSignRequest(
            request.Items.Select(i => new InvoiceLineItem { Labels = i.NormalizedLabels, TotalAmount = i.EffectiveTotal, Quantity = i.Quantity ?? 0m }).ToList(),
            VatGroup, Get<IDaltedorClock>().DaltedorNow(), Cert.Tin, null, request.InvoiceType!.Value, request.TransactionType!.Value);
        // Records the intent before signing, as CreateInvoice does, so recovery knows what to
        // store.
        Get<IPendingSignStore>().Begin(new PendingSignContext
        {
            Request = request, Generated = planned.Request, TaxItems = planned.TaxItems.ToList(),
            GroupRevision = VatGroup.GroupId, VerificationUrlPrefix = UrlPrefix, Uid = Cert.Uid,
        });
        // Signs directly on the card and stores nothing, which leaves the state of a process that
        // died right after the chip sign.
        var signed = Get<IFiscalizationService>().SignInvoice(planned.Request, Pin.ToCharArray(), Cert.Uid);

        // While a sign is pending, further invoices are refused.
        Assert.Throws<SignRecoveryPendingException>(() => Sign(Invoice(1m)));
        // ReconcilePending uses the open session to finish the pending sign and returns the count
        // resolved: one here.
        using (var session = OpenSession())
            Assert.Equal(1, Get<IPosInvoiceService>().ReconcilePending(session, Cert, Pin.ToCharArray()));

        // The recovered invoice's number is built from the counter that the card returned.
        var number = $"{Cert.Uid}-{Cert.Uid}-{signed.TotalCounter}";
        Assert.Equal(12m, Get<IInvoiceRecordStore>().GetByNumber(number)?.Amount);
        Assert.Equal(0, Get<IPendingSignStore>().CountAll());
        // Recovery also queues the audit package that the lost sign would have queued.
        Assert.Single(Get<IAuditQueue>().GetReady(Cert.Uid));
    }

    [Fact]
    public void The_audit_package_of_a_signed_invoice_opens_with_the_TaxCore_key()
    {
        var number = Sign(Invoice(8m)).Receipt.InvoiceNumber;

        // This test's fresh data directory holds only the one signed invoice, so exactly one
        // package is ready.
        var package = Assert.Single(Get<IAuditQueue>().GetReady(Cert.Uid));
        using var taxCore = RSA.Create();
        taxCore.ImportFromPem(File.ReadAllText(Path.Combine(CardDir, "taxcore.key")));
        using var aes = Aes.Create();
        // The package's AES key and IV are each RSA-encrypted to TaxCore with PKCS#1 v1.5; the
        // payload is AES-CBC encrypted JSON containing the invoice number.
        aes.Key = taxCore.Decrypt(package.Key, RSAEncryptionPadding.Pkcs1);
        var json = Encoding.UTF8.GetString(aes.DecryptCbc(package.Payload, taxCore.Decrypt(package.IV, RSAEncryptionPadding.Pkcs1)));

        Assert.Equal(number, package.InvoiceNumber);
        Assert.Contains(number, json);
    }
}
