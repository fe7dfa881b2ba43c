/*
 * Runs a background loop that wakes every ten seconds and, while any sign intents are pending,
 * opens a session on the configured card reader. It identifies the inserted card from its exported
 * certificate, then hands the session, the certificate and a matching cached PIN to the invoice
 * service to rebuild pending invoices. All card work happens inside the invoice service's sign
 * gate, so it is serialised with other holders of that gate. Failures are logged and retried on
 * the next tick, and cancelling the host token ends the loop.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Daltedor.Configuration;
using Daltedor.Core.Fiscalization;
using Daltedor.SmartCard.SecureElement;

namespace Daltedor.Core.Pos;

/// <summary>
/// Recovers pending sign intents left by a crash.
/// </summary>
public sealed class InvoiceReconciler : BackgroundService
{
    private readonly ISecureElementService _secureElement;
    private readonly IPosInvoiceService _invoiceService;
    private readonly IPendingSignStore _pending;
    private readonly ISePinCache _pinCache;
    private readonly IOptions<DaltedorOptions> _options;
    private readonly ILogger<InvoiceReconciler> _log;

    public InvoiceReconciler(
        ISecureElementService secureElement,
        IPosInvoiceService invoiceService,
        IPendingSignStore pending,
        ISePinCache pinCache,
        IOptions<DaltedorOptions> options,
        ILogger<InvoiceReconciler> logger)
    {
        _secureElement = secureElement;
        _invoiceService = invoiceService;
        _pending = pending;
        _pinCache = pinCache;
        _options = options;
        _log = logger;
    }

    protected override async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        while (!stoppingToken.IsCancellationRequested)
        {
            // The pending count is checked first, so the reader is only opened when something
            // awaits recovery.
            if (_pending.CountAll() > 0)
            {
                try
                {
                    // The gate is held across opening the card, reading
                    // which Uid is in it and scanning — otherwise a sign
                    // request could swap a different card in before this
                    // read it.
                    TaxCoreCertificateInfo cert;
                    int recovered;
                    using (_invoiceService.EnterSignGate())
                    {
                        using ISecureElementSession session =
                            _secureElement.OpenSession(_options.Value.ReaderName);
                        // The parsed certificate supplies the Uid of the card actually inserted,
                        // and that Uid decides whether the cached PIN applies.
                        cert = TaxCoreCertificate.Parse(session.ExportCertificate());

                        // The cached PIN is used only when the cache's Uid equals this card's Uid,
                        // ignoring case, and TryGet succeeds; otherwise ReconcilePending receives
                        // null.
                        char[] pin =
                            _pinCache.Uid is { } cachedUid &&
                            string.Equals(cachedUid, cert.Uid, StringComparison.OrdinalIgnoreCase) &&
                            _pinCache.TryGet(out char[] cached)
                                ? cached : null;
                        try
                        {
                            recovered = _invoiceService.ReconcilePending(session, cert, pin);
                        }
                        finally
                        {
                            // The buffer is wiped whether reconciliation returns or throws, so the
                            // PIN characters do not stay in this array.
                            if (pin != null)
                                Array.Clear(pin);
                        }
                    }
                    // Logging happens after the session and the gate are released, so it does not
                    // lengthen the time the card is held.
                    _log.LogInformation(
                        "Crash recovery checked {Uid}: {Recovered} invoice(s) rebuilt.",
                        cert.Uid, recovered);
                }
                catch (Exception ex)
                {
                    // The next tick simply tries again.
                    _log.LogWarning(ex,
                        "Crash-recovery reconcile could not run ({Count} pending sign " +
                        "intent(s)); retrying in 10 s.",
                        _pending.CountAll());
                }
            }

            try
            {
                await Task.Delay(TimeSpan.FromSeconds(10), stoppingToken).ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
                // A cancellation during the wait ends the loop instead of propagating out of
                // ExecuteAsync.
                break;
            }
        }
    }
}
