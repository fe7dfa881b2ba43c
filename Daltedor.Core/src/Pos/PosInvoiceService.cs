/*
 * Turns a POS invoice request into a signed, stored fiscal invoice, and later finishes or drops
 * signs that were cut short. CreateInvoice takes a process-local gate and refuses to start while
 * an earlier intent for the card awaits recovery. It then validates the request, builds the sign
 * request, records a pending intent, signs on the chip and hands off to PersistSigned.
 * PersistSigned renders the journal and writes the report record, turnover, audit package and
 * recovery entries in one LiteDB transaction, then drops the intent. ReconcilePending compares
 * leftover intents with the chip's last-signed read-back and persists, removes or keeps them.
 */
using System.Text.Json;
using LiteDB;
using JsonSerializer = System.Text.Json.JsonSerializer;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Daltedor.Configuration;
using Daltedor.Core.Audit;
using Daltedor.Core.Commands;
using Daltedor.Core.Fiscalization;
using Daltedor.Core.Fiscalization.V2;
using Daltedor.Core.Journal;
using Daltedor.Core.Metering;
using Daltedor.Core.Reports;
using Daltedor.Core.Storage;
using Daltedor.Core.Time;
using Daltedor.SmartCard.SecureElement;

namespace Daltedor.Core.Pos;

public sealed class PosInvoiceService : IPosInvoiceService
{
    private readonly ITaxRateStore _taxRates;
    private readonly IFiscalizationService _fiscalization;
    private readonly IReportService _reports;
    private readonly ITurnoverMeter _turnover;
    private readonly IJournalService _journal;
    private readonly IAuditService _audit;
    private readonly ITaxCorePublicKeyProvider _taxCorePublicKey;
    private readonly IDaltedorClock _clock;
    /// <summary>
    /// Holds sign intents written before each chip sign. CreateInvoice refuses to sign while any
    /// intent exists for the card's Uid, and ReconcilePending is what clears intents left behind.
    /// </summary>
    private readonly IPendingSignStore _pending;
    private readonly IInvoiceRecoveryStore _recovery;
    private readonly IV2InvoiceRecoveryStore _v2Recovery;
    private readonly DaltedorDatabase _database;
    private readonly ILogger<PosInvoiceService> _logger;
    /// <summary>
    /// Read once in the constructor. It feeds the seller identity of the V2 record and the MRC of
    /// the audit package.
    /// </summary>
    private readonly string _deviceSerialNumber;

    // Serializes one invoice's whole sign+persist unit — the pending intent, the chip sign and the local persist —
    // so two overlapping calls cannot interleave. Process-local.
    private readonly object _signGate;

    public PosInvoiceService(
        ITaxRateStore taxRateStore,
        IFiscalizationService fiscalization,
        IReportService reports,
        ITurnoverMeter turnover,
        IJournalService journalService,
        IAuditService auditService,
        ITaxCorePublicKeyProvider taxCorePublicKey,
        IDaltedorClock clock,
        IPendingSignStore pending,
        IInvoiceRecoveryStore recovery,
        IV2InvoiceRecoveryStore v2Recovery,
        DaltedorDatabase database,
        IOptions<DaltedorOptions> options,
        ILogger<PosInvoiceService> logger)
    {
        _taxRates = taxRateStore;
        _fiscalization = fiscalization;
        _reports = reports;
        _turnover = turnover;
        _journal = journalService;
        _audit = auditService;
        _taxCorePublicKey = taxCorePublicKey;
        _clock = clock;
        _pending = pending;
        _recovery = recovery;
        _v2Recovery = v2Recovery;
        _database = database;
        _logger = logger;
        // IOptions.Value is read only here, so later option changes do not reach this instance.
        _deviceSerialNumber = options.Value.Device.DeviceSerialNumber;
        _signGate = new object();
    }

    /// <summary>
    /// Holds the per-invoice sign gate for the caller's whole sign+persist unit and returns its release.
    /// </summary>
    public IDisposable EnterSignGate()
    {
        // Monitor locks are reentrant per thread, so a caller holding this gate can call
        // CreateInvoice on the same thread without deadlocking. The returned release must be
        // disposed on the entering thread, because Monitor.Exit throws on any other thread.
        System.Threading.Monitor.Enter(_signGate);
        return new GateRelease(_signGate);
    }

    /// <summary>
    /// The _released flag makes a second Dispose a no-op. A second Monitor.Exit would otherwise
    /// drop an outer hold of the same thread, or throw if none is left.
    /// </summary>
    private sealed class GateRelease(object gate) : IDisposable
    {
        private bool _released;
        public void Dispose()
        {
            if (_released) { return; }
            _released = true;
            System.Threading.Monitor.Exit(gate);
        }
    }

    /// <summary>
    /// Resolves the rates of the card's Uid, as CreateInvoice does; without a Uid the lookup that
    /// takes none is used. A null group is passed to the validator as it is.
    /// </summary>
    public System.Collections.Generic.List<ValidationError> Validate(PosInvoiceRequest request, string? uid = null)
    {
        // Tax rates resolve from referentDocumentDT, else from the DALTEDOR time.
        var taxRates = ActiveTaxRates(request, uid);
        return InvoiceValidator.Validate(request, taxRates);
    }

    public InvoicePreview Preview(PosInvoiceRequest request, string? uid = null)
    {
        var taxRates = ActiveTaxRates(request, uid);
        // A null request or item list yields no lines, so every total comes out zero. A missing
        // quantity counts as 0.
        var lines = (request?.Items ?? new System.Collections.Generic.List<PosItem>()).Select(i => new InvoiceLineItem
        {
            Labels = i.NormalizedLabels,
            TotalAmount = i.EffectiveTotal,
            Quantity = i.Quantity ?? 0m,
        }).ToList();

        var total = TaxCalculator.ComputeTotalAmount(lines);
        // Without an active tax-rate group there are no tax lines, the tax is 0 and TotalBeforeTax
        // equals Total.
        var taxItems = taxRates == null
            ? new System.Collections.Generic.List<ComputedTaxItem>()
            : TaxCalculator.ComputeTaxItems(lines, taxRates);
        var taxAmount = taxItems.Sum(t => t.Amount);

        // Each figure is rounded on its own with decimal.Round's default to-even rule. For
        // example, a total of 10.125 and a tax of 1.6875 give Total 10.12, TaxAmount 1.69 and
        // TotalBeforeTax 8.44 (from 8.4375), so the shown figures can differ by a cent.
        return new InvoicePreview(
            Total: decimal.Round(total, 2),
            TaxAmount: decimal.Round(taxAmount, 2),
            TotalBeforeTax: decimal.Round(total - taxAmount, 2),
            TaxLines: taxItems.OrderBy(t => t.Label).Select(t => new PreviewTaxLine(
                Label: t.Label.ToString(),
                CategoryName: t.CategoryName,
                Rate: t.Rate,
                CategoryType: t.CategoryType,
                Amount: decimal.Round(t.Amount, 2))).ToList());
    }

    private DaltedorTaxRateGroup? ActiveTaxRates(PosInvoiceRequest request, string? uid)
    {
        DateTime date = ResolveTaxRatesDate(request, _clock.DaltedorNow());
        return uid is null ? _taxRates.GetActiveTaxRateGroup(date) : _taxRates.GetActiveTaxRateGroup(date, uid);
    }

    // referentDocumentDT, taken as local time, resolves the tax-rate set; without one the DALTEDOR time is used.
    private static DateTime ResolveTaxRatesDate(PosInvoiceRequest request, DateTime daltedorDateTime)
        => request?.ReferentDocumentDT is { } dt
            ? DateTime.SpecifyKind(dt, DateTimeKind.Local).ToUniversalTime()
            : daltedorDateTime;

    // The caller passes the already-resolved SE certificate.
    public PosInvoiceResult CreateInvoice(PosInvoiceRequest request, char[] pin, TaxCoreCertificateInfo cert,
        string? verificationUrlPrefix, string? readerName = null, string? cultureName = null,
        string currency = "", string? requestId = null)
    {
        // Checked before the gate is taken, so a null certificate never holds the lock.
        ArgumentNullException.ThrowIfNull(cert);

        // The check + sign + persist hold the gate as one atomic unit. A caller already holding the gate via
        // EnterSignGate re-enters it (the lock is reentrant for the same thread).
        //
        // The pending-recovery check is inside the gate, so a sign cannot start while another intent awaits recovery.
        lock (_signGate)
        {
            // Only intents for this card's Uid block; other cards can still sign. The block lasts
            // until ReconcilePending removes the intent.
            if (_pending.GetForUid(cert.Uid).Count > 0)
            {
                throw new SignRecoveryPendingException(
                    "A previous invoice sign is awaiting recovery. Keep this Secure Element inserted and retry shortly.");
            }
            return CreateInvoiceCore(request, pin, cert, verificationUrlPrefix, readerName, cultureName, currency, requestId);
        }
    }

    private PosInvoiceResult CreateInvoiceCore(PosInvoiceRequest request, char[] pin, TaxCoreCertificateInfo cert,
        string? verificationUrlPrefix, string? readerName, string? cultureName, string currency, string? requestId)
    {
        // The request null check runs inside the gate, after the pending check.
        ArgumentNullException.ThrowIfNull(request);
        ArgumentNullException.ThrowIfNull(cert);

        // The first pass runs without tax rates, so structural errors are reported before the
        // clock check and the per-card rate lookup. The second pass checks the labels against the
        // card's rates.
        var errors = InvoiceValidator.Validate(request, null);
        if (errors.Count > 0)
        {
            throw new InvoiceValidationException(errors);
        }

        // Refuse to fiscalize when the DALTEDOR clock is outside the SE certificate's validity window.
        var now = _clock.DaltedorNow();
        // Both bounds are inclusive: a time exactly equal to ValidToUtc still signs. This throw
        // happens before any intent is written, so nothing needs undoing.
        if (now < cert.ValidFromUtc || now > cert.ValidToUtc)
        {
            _logger.LogError("Refusing to sign: DALTEDOR time {Now:u} is outside the SE certificate validity {From:u}..{To:u}.",
                now, cert.ValidFromUtc, cert.ValidToUtc);
            throw new SecureElementException(
                (ushort)0x6308,
                $"DALTEDOR time {now:u} is outside the Secure Element certificate validity ({cert.ValidFromUtc:u} .. {cert.ValidToUtc:u}); fiscalization stopped.");
        }

        // Tax rates are resolved per card; without them the DALTEDOR is not provisioned.
        var taxRates = _taxRates.GetActiveTaxRateGroup(ResolveTaxRatesDate(request, now), cert.Uid)
            ?? throw new DaltedorNotProvisionedException(
                "The DALTEDOR has no active tax rates for this card — it is not initialized yet. Verify the SE PIN (which provisions tax rates) and, for a new environment, run initialization.");

        errors = InvoiceValidator.Validate(request, taxRates);
        if (errors.Count > 0)
        {
            throw new InvoiceValidationException(errors);
        }

        // Uses the same local-to-UTC conversion as the tax-rate lookup. The referent time must be
        // strictly earlier than the DALTEDOR time, so a value equal to now is rejected.
        if (request.ReferentDocumentDT is { } refDt &&
            DateTime.SpecifyKind(refDt, DateTimeKind.Local).ToUniversalTime() >= now)
        {
            throw new InvoiceValidationException(new List<ValidationError>
            {
                new ValidationError("referentDocumentDT", ValidationCode.FieldOutOfRange),
            });
        }

        // The invoice's seller TIN is the SE certificate's TIN, not a caller-supplied field.
        var generationResult = InvoiceGenerator.BuildSignRequest(
            request.Items.Select(i => new InvoiceLineItem
            {
                Labels = i.NormalizedLabels,
                TotalAmount = i.EffectiveTotal,
                Quantity = i.Quantity ?? 0m,
            }).ToList(),
            taxRates,
            now,
            cert.Tin,
            request.BuyerId,
            request.InvoiceType!.Value,
            request.TransactionType!.Value);

        // The generated request holds the DALTEDOR time, type, TIN, buyer and total that
        // ReconcilePending later compares with the chip's read-back. It is therefore stored in the
        // intent exactly as it is signed. InvoiceType and TransactionType were read with .Value
        // above, which throws InvalidOperationException if validation let a null through.
        var generated = generationResult.Request;
        var taxItems = generationResult.TaxItems.ToList();

        // Crash-recovery intent: persisted before the chip sign, so a later startup reconcile can finish or
        // abandon it.
        var context = new PendingSignContext
        {
            Request = request,
            Generated = generated,
            TaxItems = taxItems.ToList(),
            GroupRevision = taxRates.GroupId,
            VerificationUrlPrefix = verificationUrlPrefix,
            CultureName = cultureName,
            Currency = currency,
            RequestId = requestId,
            Uid = cert.Uid,
        };
        // The intent is written before the chip is touched. If the process dies during or after
        // the sign, the intent survives for ReconcilePending.
        var pendingId = _pending.Begin(context);

        // Only a failure that provably happened before the card signed removes the intent; every other failure
        // keeps it for the startup reconcile.
        SignInvoiceResult signResult;
        // Only the chip call is guarded. A failure inside PersistSigned propagates with the intent
        // still stored.
        try
        {
            // An exception that SignNeverReachedCard does not accept propagates with the intent
            // kept. Every later CreateInvoice for this card then throws
            // SignRecoveryPendingException until ReconcilePending resolves it. The status words
            // 0x63C0 to 0x63CF pass the mask test (for example 0x63C3 & 0xFFF0 = 0x63C0). The list
            // also holds 0x6308, the word this class uses for its own clock refusal.
            signResult = _fiscalization.SignInvoice(generated, pin, cert.Uid, readerName);
        }
        catch (Exception ex) when (SignNeverReachedCard(ex))
        {
            _pending.Remove(pendingId);   // the chip never signed — safe to undo the intent
            throw;
        }

        return PersistSigned(context, signResult, cert, pendingId);
    }

    /// <summary>
    /// True when the chip-sign exception shows the card never signed: a <see cref="CardSafetyException"/>, or a
    /// <see cref="SecureElementException"/> whose status word belongs to the bad-input / unresolved-state class.
    /// Every other failure keeps the pending intent for the startup reconcile.
    /// </summary>
    private static bool SignNeverReachedCard(Exception ex)
        => ex is CardSafetyException
           || ex is SecureElementException see
              && ((see.StatusWord & 0xFFF0) == 0x63C0
                  || see.StatusWord is >= 0x6300 and <= 0x6305
                      or 0x6307
                      or 0x6308
                      or 0x6310
                      or 0x63FF
                      or 0x6A80);

    /// <summary>
    /// Shared by a fresh sign and by ReconcilePending, which passes the chip's read-back as
    /// signResult. Amount, DALTEDOR time and counter in the stored records therefore always come from
    /// the chip's data, never from the request.
    /// </summary>
    private PosInvoiceResult PersistSigned(PendingSignContext ctx, SignInvoiceResult signResult,
        TaxCoreCertificateInfo cert, ObjectId pendingId)
    {
        var request = ctx.Request;
        var taxItems = ctx.TaxItems;

        // Finalize runs before the transaction. If it throws, nothing is written and the intent
        // stays for a later reconcile.
        var receipt = _fiscalization.Finalize(ctx.Generated, signResult, cert.Uid, ctx.VerificationUrlPrefix,
            ctx.CultureName);

        // omitTextualRepresentation ⇒ the invoice carries no journal text, PDF or QR.
        var omitText = request.Options != null
                       && request.Options.TryGetValue(InvoiceOptions.OmitTextualRepresentation, out var omitRaw)
                       && omitRaw != "0";
        // omitQRCodeGen ⇒ the journal has a textual rendering but no QR code.
        var omitQr = request.Options != null
                     && request.Options.TryGetValue(InvoiceOptions.OmitQRCodeGen, out var omitQrRaw)
                     && omitQrRaw != "0";

        // GetCultureInfo throws CultureNotFoundException for an unknown name. That also happens
        // before the transaction, leaving the intent in place.
        var culture = string.IsNullOrEmpty(ctx.CultureName) ? System.Globalization.CultureInfo.CurrentUICulture : System.Globalization.CultureInfo.GetCultureInfo(ctx.CultureName);
        var journalModel = JournalModelFactory.Create(request, taxItems, receipt, cert, ctx.Currency, culture, _clock.GetTimeZone());
        // The audit journal text is built even when the textual representation is omitted, so the
        // audit package always carries it.
        var auditJournalText = _journal.BuildText(journalModel);
        string? journalText = null;
        string? journalJson = null;
        var journalPdf = Array.Empty<byte>();
        string? journalQrPng = null;
        string? verificationQr = null;
        // Each omit option is enabled by any value other than exactly "0", so "false" or an empty
        // string also enables it. When omitText holds, omitQr has no further effect on the
        // journal.
        if (!omitText)
        {
            verificationQr = omitQr ? null : receipt.VerificationQrCodeBase64;
            var journal = _journal.Build(journalModel, verificationQr);
            journalText = journal.Text;
            journalPdf = journal.Pdf;
            journalQrPng = verificationQr;   // base64 PNG of the verification QR
            journalJson = JsonSerializer.Serialize(journalModel);
        }

        // Local report record: the stored journal is the issued artifact.
        var reportInvoice = ReportInvoiceFactory.Create(request, signResult, taxItems, cert.Uid);
        // With text omitted, the report keeps a null journal text, model and QR and an empty PDF.
        reportInvoice.JournalText = journalText;
        reportInvoice.JournalPdf = journalPdf;
        reportInvoice.JournalModelJson = journalJson;
        reportInvoice.JournalQr = journalQrPng;

        // The V2 response record, built once from the same signed data; QR omission leaves its QR field null.
        var v2 = FiscalizationResultV2Factory.Create(receipt, taxItems, cert.Uid, cert.Uid,
            cert.ToSellerIdentity(_deviceSerialNumber), journalText, ctx.GroupRevision);
        // The V2 record was built from the receipt, so its QR code is cleared here instead of at
        // build time.
        if (omitQr) { v2.VerificationQRCode = null; }

        // Report + meter + audit queue + recovery entries are committed atomically; only then is the pending
        // intent removed.
        var db = _database.Db;
        // LiteDB's BeginTrans returns false when this thread already has an open transaction. In
        // that case this method neither commits nor rolls back and leaves both to the outer owner.
        var ownsTransaction = db.BeginTrans();
        try
        {
            _reports.Record(reportInvoice);

            // Turnover accumulator: only fiscalized invoices count.
            _turnover.Record(cert.Tin, reportInvoice.Amount, reportInvoice.Transaction, reportInvoice.Type,
                cert.TaxCoreApiUrl?.Contains("sandbox", StringComparison.OrdinalIgnoreCase) == true);

            // The audit package is enqueued inside the same atomic write; an enqueue error rolls back.
            EnqueueAuditPackage(request, taxItems, signResult, receipt, cert, auditJournalText, ctx.GroupRevision);

            // RequestId idempotency: a retry with the same RequestId returns the recorded result.
            if (!string.IsNullOrWhiteSpace(ctx.RequestId))
            {
                // Entries are keyed by the caller's RequestId; an empty or whitespace-only id
                // stores nothing.
                _recovery.Save(ctx.RequestId!, InvoiceResultDto.FromV2(v2));
            }

            // The V2 record is saved under its invoice number in the same atomic write.
            _v2Recovery.Save(v2.InvoiceNumber, v2);

            // The intent is removed as the last write in the try. Any earlier throw rolls back the
            // records it owns and rethrows with the intent still stored.
            _pending.Remove(pendingId);
            if (ownsTransaction)
            {
                db.Commit();
            }
        }
        catch
        {
            // Rollback undoes report + meter + audit queue together.
            if (ownsTransaction)
            {
                db.Rollback();
            }
            throw;
        }

        // Reached only after every write in the try succeeded.
        _logger.LogInformation("Fiscalized invoice {Number}", receipt.InvoiceNumber);
        return new PosInvoiceResult(receipt, v2, journalText, journalPdf);
    }

    /// <summary>
    /// Startup reconciliation: matches the surviving pending sign intents against the SE's last-signed invoice.
    /// A single content match is persisted; intents the SE shows no matching sign for are removed; unreadable or
    /// ambiguous states leave the intents for a later attempt. Nothing here throws on a failed recovery.
    /// </summary>
    public int ReconcilePending(ISecureElementSession session, TaxCoreCertificateInfo cert,
        char[]? pin = null)
    {
        ArgumentNullException.ThrowIfNull(session);
        ArgumentNullException.ThrowIfNull(cert);

        // With no intent for this card, the SE is never queried and the call returns 0.
        var pending = _pending.GetForUid(cert.Uid);
        if (pending.Count == 0)
        {
            return 0;
        }

        try
        {
            // A key-load failure is only logged. If the key is still missing later,
            // EnqueueAuditPackage throws inside PersistSigned, the final catch logs it, and the
            // intent stays.
            _taxCorePublicKey.EnsureLoaded(session, cert.Uid);
        }
        catch (Exception keyEx)
        {
            _logger.LogWarning(keyEx, "TaxCore public key export from the SE failed during reconcile; deferred.");
        }

        // The read-back may require the PIN again; when one is supplied it is re-verified and the read retried once.
        // Other failures leave the intents for the next reconcile attempt.
        SignInvoiceResult? seLast;
        try
        {
            // A status word 0x6301 gets one PIN re-verification and one more read, and only when a
            // non-empty PIN was passed. Any other failure returns 0 with every intent kept.
            seLast = SignInvoiceResultParser.Parse(session.GetLastSignedInvoice());
        }
        catch (SecureElementException ex) when (ex.StatusWord == 0x6301
            && pin != null && pin.Length > 0)
        {
            try
            {
                // The re-verify and re-read happen only once; a second failure returns 0.
                session.VerifyPin(pin);
                seLast = SignInvoiceResultParser.Parse(session.GetLastSignedInvoice());
                _logger.LogInformation("Re-verified PIN and recovered the SE's last-signed read-back for {Uid} after it required PIN verification again.",
                    cert.Uid);
            }
            catch (Exception retryEx)
            {
                _logger.LogWarning(retryEx, "SE still would not return a readable last-signed invoice for {Uid} after re-verifying PIN; leaving {Count} pending intent(s).",
                    cert.Uid, pending.Count);
                return 0;
            }
        }
        catch (SecureElementException ex)
        {
            // Reached for status 0x6301 without a usable PIN, and for every other status word.
            _logger.LogWarning(ex, "The SE did not return a readable last-signed invoice; leaving {Count} pending intent(s) for {Uid}.",
                pending.Count, cert.Uid);
            return 0;
        }
        catch (Exception transientEx)
        {
            _logger.LogWarning(transientEx, "Could not read the SE's last-signed invoice (transient failure) — leaving {Count} pending intent(s) for {Uid} for the next reconcile attempt.",
                pending.Count, cert.Uid);
            return 0;
        }

        // The SE has signed nothing: every pending intent is a failed sign and is removed.
        if (seLast == null || seLast.TotalCounter == 0)
        {
            // Counter 0 means the chip never signed, so no intent can have produced a signature.
            foreach (var (id, _) in pending)
            {
                _pending.Remove(id);
            }
            return 0;
        }

        // Derived from the counter with the same formula ReportInvoiceFactory uses. Exists
        // therefore finds a record PersistSigned already stored for that sign.
        var invoiceNumber = InvoiceCounters.InvoiceNumber(cert.Uid, cert.Uid, seLast.TotalCounter);
        if (_reports.Exists(invoiceNumber))
        {
            // Already fiscalized — the intent is a stale leftover.
            foreach (var (id, _) in pending)
            {
                _pending.Remove(id);
            }
            return 0;
        }

        // The SE read-back's receipt time is not part of the match; see MatchesSeReadback.
        var candidates = pending.Where(p => MatchesSeReadback(seLast, p.Item2.Generated)).ToList();

        // A match needs equal invoice type, transaction type, TIN and DALTEDOR time. A null buyer is
        // compared as an empty string. The intent's total is rounded to 4 places away from zero
        // before comparing, so 10.00005 becomes 10.0001.
        if (candidates.Count == 0)
        {
            // No intent produced the SE's last signature: abandon them so reconcile terminates.
            foreach (var (id, pc) in pending)
            {
                var req = pc.Generated;
                _logger.LogError("Abandoning pending sign intent {Id} for {Uid} (RequestId {RequestId}): it never produced a signature. SE last sign {Number}: {SeType}/{SeTxn} {SeAmount} {SeTin} buyer '{SeBuyer}' at {SeAt:u}; intent: {Type}/{Txn} {Amount} {Tin} buyer '{Buyer}' at {At:u}.",
                    id, cert.Uid, pc.RequestId, invoiceNumber, seLast.InvoiceType, seLast.TransactionType, seLast.Amount, seLast.Tin, seLast.BuyerId, seLast.DaltedorDateTime, req.InvoiceType, req.TransactionType, req.TotalAmount, req.Tin, req.BuyerId, req.DaltedorDateTimeUtc);
                _pending.Remove(id);
            }
            return 0;
        }

        // Every intent is kept, so CreateInvoice for this card keeps refusing until they are
        // removed by other means.
        if (candidates.Count > 1)
        {
            _logger.LogError("SE read-back {Number} for {Uid} matches {MatchCount} of {Count} pending intent(s) by content — leaving them for manual recovery rather than guessing.",
                invoiceNumber, cert.Uid, candidates.Count, pending.Count);
            return 0;
        }

        try
        {
            var (matchedId, context) = candidates[0];
            // The chip read-back is passed as the sign result, so the stored record carries the
            // chip's counter, amount and time.
            PersistSigned(context, seLast, cert, matchedId);
            _logger.LogWarning("Recovered interrupted invoice {Number} for {Uid} from the SE read-back.",
                invoiceNumber, cert.Uid);
            return 1;
        }
        catch (Exception ex)
        {
            // A failed persist leaves the intent for the next reconcile.
            _logger.LogError(ex, "Failed to reconcile the matched pending sign for {Uid}; leaving it for the next start.",
                cert.Uid);
            return 0;
        }
    }

    /// <summary>
    /// Content match of one parsed SE last-signed read-back against a pending intent's generated request.
    /// </summary>
    private static bool MatchesSeReadback(SignInvoiceResult seLast, SignInvoiceRequest generated)
        => seLast.InvoiceType == generated.InvoiceType
           && seLast.TransactionType == generated.TransactionType
           && seLast.Amount == Math.Round(generated.TotalAmount, 4, MidpointRounding.AwayFromZero)
           && string.Equals(seLast.Tin, generated.Tin, StringComparison.Ordinal)
           && string.Equals(seLast.BuyerId, generated.BuyerId ?? string.Empty, StringComparison.Ordinal)
           && seLast.DaltedorDateTime == generated.DaltedorDateTimeUtc;

    private void EnqueueAuditPackage(
        PosInvoiceRequest request,
        IReadOnlyList<ComputedTaxItem> taxItems,
        SignInvoiceResult signResult,
        InvoiceReceipt receipt,
        TaxCoreCertificateInfo cert,
        string journalText,
        int taxGroupRevision)
    {
        // The key is read at enqueue time, inside PersistSigned's transaction, so a missing key
        // rolls the whole write back.
        var taxCorePublicKey = _taxCorePublicKey.Current;

        if (taxCorePublicKey == null)
        {
            throw new InvalidOperationException($"TaxCore public key unavailable; cannot build the audit package for {receipt.InvoiceNumber}.");
        }

        var package = AuditInvoiceFactory.Create(request, signResult, receipt, taxItems, cert, journalText, taxGroupRevision,
            cert.BuildMrc(_deviceSerialNumber));
        var payload = package.Serialize();

        var auditRequest = _audit.PackageInvoice(payload, receipt.InvoiceNumber, taxCorePublicKey);
        // A null TaxCore API URL is enqueued as an empty string.
        _audit.Enqueue(auditRequest, cert.TaxCoreApiUrl ?? string.Empty, cert.Uid);
    }
}
