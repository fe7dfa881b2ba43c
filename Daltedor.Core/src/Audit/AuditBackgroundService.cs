/*
 * Runs one audit tick per loop pass and then sleeps for a period that the tick itself chooses.
 * Each tick reads the card certificate to learn the card UID and environment, and handles a card
 * swap. It then needs a cached PIN to get a token, flushes buffered audit data, retries unsent
 * acknowledgements, and applies the status commands addressed to this card. Last, it reads the
 * card's amount state and either detects an applied proof of audit or submits an Audit Start. A
 * request that fails to send is kept in the proof store, and every following tick resends that
 * stored request before it builds a new one.
 */
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Daltedor.Configuration;
using Daltedor.Core.Commands;
using Daltedor.Core.Fiscalization;
using Daltedor.Core.Pos;
using Daltedor.Networking;
using Daltedor.SmartCard.SecureElement;
using Daltedor.Core.Storage;
using Daltedor.Licensing;

namespace Daltedor.Core.Audit;

/// <summary>
/// Background service that ticks every <see cref="PollPeriod"/> (1 minute) to keep the audit
/// cycle moving. The gate that decides whether to start a new cycle lives in <see cref="AuditCadence"/>.
///
/// Tick anatomy:
///  1. Read the card and acquire a token if needed (reads the SE PIN from <see cref="ISePinCache"/>).
///  2. Flush buffered audit data for this environment and retry pending command acknowledgements.
///  3. Poll DALTEDOR Status for pending commands (which may carry the previous cycle's POA).
///  4. Read card safety. If a POA is pending, detect whether it was applied; otherwise issue an
///     Audit Start when the cadence allows it — a superseding Start if the previous POA has gone stale.
/// </summary>
public sealed class AuditBackgroundService : BackgroundService
{
    /// <summary>
    /// PollPeriod and NearLimitPeriod are both one minute; they are named apart so each return path
    /// states why it polls quickly.
    /// </summary>
    private static readonly TimeSpan PollPeriod = TimeSpan.FromMinutes(1);
    private static readonly TimeSpan NormalPeriod = TimeSpan.FromMinutes(30);
    private static readonly TimeSpan NearLimitPeriod = TimeSpan.FromMinutes(1); // higher-than-usual cadence
    private static readonly TimeSpan LockedPollPeriod = TimeSpan.FromSeconds(10); // SE locked — hurry to recover
    /// <summary>
    /// While signing is locked, 10-second polling lasts only this long after the last Start, and
    /// then drops back to NearLimitPeriod. For example, a Start 3 minutes ago gives 10 s, and one 8
    /// minutes ago gives 1 min.
    /// </summary>
    private static readonly TimeSpan LockedFastPollWindow = TimeSpan.FromMinutes(6);
    /// <summary>
    /// This is the minimum gap between Starts while near the limit, and also the earliest point at
    /// which a pending POA can be superseded.
    /// </summary>
    private static readonly TimeSpan MinBetweenStarts = AuditCadence.MinBetweenStarts;
    /// <summary>
    /// A tick that throws waits this long instead of the period the tick would have returned.
    /// </summary>
    private static readonly TimeSpan OnError = TimeSpan.FromMinutes(5);
    private static readonly TimeSpan BlockedWarnInterval = TimeSpan.FromMinutes(10);

    private readonly ISecureElementService _secureElement;
    private readonly IAuditService _auditService;
    private readonly ICommandProcessor _commandProcessor;
    private readonly IDaltedorApiClient _apiClient;
    private readonly ISePinCache _pinCache;
    private readonly ITokenService _tokenService;
    private readonly AuditCadence _cadence;
    private readonly AuditTrigger _trigger;
    private readonly IAuditProofStore _proofStore;
    private readonly IPendingAckStore _pendingAcks;
    private readonly IAuditEventLogStore _eventLog;
    private readonly ILocalAuditBoundaryStore _outstandingProofs;
    private readonly IOptions<DaltedorOptions> _optionsHolder;
    private readonly LicenseService _licenseSvc;
    private readonly ILogger<AuditBackgroundService> _logger;
    private readonly DaltedorOptions _options;
    private readonly CardSafetyPolicy _safety;
    /// <summary>
    /// Holds the UID of the card seen on the last successful read. It is used to spot a card swap
    /// that the cadence did not report, and it fills the admin alert texts.
    /// </summary>
    private string? _uid;
    private DateTime _lastBlockedWarnUtc = DateTime.MinValue; // throttles the "can't sign — no PIN" log (once/10 min)

    private DateTime _lastAmountAlertUtc = DateTime.MinValue; // throttles the SE-amount-threshold warning
    private DateTime _lastTlsAlertUtc = DateTime.MinValue;    // throttles the TLS-trust-failure critical alert

    // Throttles the card-read warning: the first occurrence is logged, then only once per
    // BlockedWarnInterval, keyed on the error message. _lastCardReadFailure resets to null whenever
    // the card is read successfully, so a fresh occurrence after a successful read logs immediately.
    private string? _lastCardReadFailure = null;
    private DateTime _lastCardReadWarnUtc = DateTime.MinValue;

    public AuditBackgroundService(
        ISecureElementService secureElement,
        IAuditService auditService,
        ICommandProcessor commandProcessor,
        IDaltedorApiClient apiClient,
        ISePinCache pinCache,
        ITokenService tokenService,
        AuditCadence cadence,
        AuditTrigger trigger,
        IAuditProofStore proofStore,
        IPendingAckStore pendingAcks,
        IAuditEventLogStore eventLog,
        ILocalAuditBoundaryStore outstandingProofs,
        IOptions<DaltedorOptions> options,
        LicenseService licenseSvc,
        ILogger<AuditBackgroundService> logger)
    {
        _secureElement = secureElement;
        _auditService = auditService;
        _commandProcessor = commandProcessor;
        _apiClient = apiClient;
        _pinCache = pinCache;
        _tokenService = tokenService;
        _cadence = cadence;
        _trigger = trigger;
        _proofStore = proofStore;
        _pendingAcks = pendingAcks;
        _eventLog = eventLog;
        _outstandingProofs = outstandingProofs;
        _options = options.Value;
        _safety = options.Value.CardSafety;
        _optionsHolder = options;
        _licenseSvc = licenseSvc;
        _logger = logger;
        _lastBlockedWarnUtc = DateTime.MinValue;
        _lastAmountAlertUtc = DateTime.MinValue;
        _lastTlsAlertUtc = DateTime.MinValue;
        _lastCardReadWarnUtc = DateTime.MinValue;
    }

    /// <summary>
    /// Exceptions other than cancellation are logged, and the loop continues after OnError. A
    /// cancellation thrown inside the tick does not match the filter and ends the method.
    /// </summary>
    protected override async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        while (!stoppingToken.IsCancellationRequested)
        {
            // This default is only a fallback; both branches below overwrite it.
            var period = NormalPeriod;
            try
            {
                period = await TickAsync(stoppingToken).ConfigureAwait(false);
            }
            catch (Exception ex) when (ex is not OperationCanceledException)
            {
                // Warning-level without the exception object so each failed tick logs a clean
                // one-line summary. Diagnostic detail is kept at Debug.
                _logger.LogWarning(
                    "Audit check could not finish ({Reason}). Nothing is lost; it tries again in " +
                    "{Minutes} min. If this repeats for hours, check the internet connection and " +
                    "that the card is in the reader.",
                    ex.GetBaseException().Message, OnError.TotalMinutes);
                _logger.LogDebug(ex, "Audit cycle failure detail.");
                period = OnError;
            }

            try
            {
                // The wait ends early when the trigger is signalled, which starts the next tick at
                // once. A cancellation during the wait exits the loop.
                var signaled = await _trigger.WaitAsync(period, stoppingToken).ConfigureAwait(false);
                if (signaled)
                    _logger.LogInformation("Audit tick brought forward: the Secure Element reached its amount limit.");
            }
            catch (OperationCanceledException)
            {
                break;
            }
        }
    }

    private async Task<TimeSpan> TickAsync(CancellationToken cancellationToken)
    {
        // With background audit off, the card is never touched and the service just idles at
        // NormalPeriod.
        if (!_options.EnableBackgroundAudit)
            return NormalPeriod;

        // Read the card on every tick to learn which card the audit cycle belongs to.
        string uid;
        string environment;
        try
        {
            // Each card step opens and disposes its own session, so no session stays open across
            // the network calls later in the tick.
            using (var session = _secureElement.OpenSession(_options.ReaderName))
            {
                var info = TaxCoreCertificate.Parse(session.ExportCertificate());
                uid = info.Uid;
                // A certificate without an API URL gives an empty environment, and that value is
                // passed on to FlushEnvironmentAsync.
                environment = info.TaxCoreApiUrl ?? string.Empty;
            }
        }
        catch (Exception ex)
        {
            // PosCode 1300 means no card is present: nothing to warn about. Any other read failure
            // is logged once per message and then at most once per BlockedWarnInterval.
            if (ex is SecureElementException { PosCode: 1300 })
            {
                _lastCardReadFailure = null; // a clean "no card" read should surface a later real failure
            }
            else
            {
                var msg = ex.Message;
                // Same message at 0 min: logged. Same message at 4 min: suppressed. Same message
                // at 10 min: logged again. A different message is logged at once.
                if (!string.Equals(msg, _lastCardReadFailure, StringComparison.Ordinal)
                    || (DateTime.UtcNow - _lastCardReadWarnUtc) >= BlockedWarnInterval)
                {
                    _lastCardReadFailure = msg;
                    _lastCardReadWarnUtc = DateTime.UtcNow;
                    _logger.LogWarning(
                        "Audit paused: the fiscal card could not be read ({Reason}). What to do: check the FRCS card is " +
                        "in the reader; audits resume by themselves once it is.", ex.GetBaseException().Message);
                }
            }
            // With no card identity there is nothing else to do, so the next read is tried after a
            // minute.
            return PollPeriod;
        }
        _lastCardReadFailure = null; // open+read succeeded — a future card failure should surface immediately

        // A non-null result is the card whose POA cycle was abandoned for this one, and its stored
        // Audit Start is dropped.
        var previousCard = _cadence.ReconcileCard(uid);
        if (previousCard != null)
        {
            _proofStore.Clear(previousCard);
            _logger.LogInformation(
                "Audit was awaiting a POA for card {Old}, but {New} is now present — cadence reset for a clean POA cycle.",
                previousCard, uid);
        }
        else if (_uid != null && !string.Equals(uid, _uid, StringComparison.OrdinalIgnoreCase))
        {
            _proofStore.Clear(_uid);
        }
        _uid = uid;

        // Without a verified PIN no token can be acquired, so the tick stops here. It may only log
        // a throttled warning when the card is near its limit.
        if (!_pinCache.TryGet(out var pin))
        {
            // Throttled warning — a blocked card on site needs a visible signal, but a tick every
            // minute would flood the log.
            try
            {
                CardSafetyStatus cardSafety;
                using (var session = _secureElement.OpenSession(_options.ReaderName))
                {
                    cardSafety = CardSafety.GetStatus(session);
                }
                // The AmountLimit > 0 guard keeps a card with no limit from counting as near it.
                // For example, with WarnAtLimitFraction 0.9, a card at 950 of 1000 gives 0.95 and
                // warns.
                if (cardSafety.AmountLimit > 0m && cardSafety.UsedFraction >= _safety.WarnAtLimitFraction &&
                    (DateTime.UtcNow - _lastBlockedWarnUtc) >= BlockedWarnInterval)
                {
                    _lastBlockedWarnUtc = DateTime.UtcNow;
                    _logger.LogWarning(
                        "Proof-of-audit is overdue (SE amount {Used}/{Limit}) but no SE PIN has been " +
                        "verified — the E-DALTEDOR cannot run the audit until a PIN is supplied via /api/v3/pin.",
                        cardSafety.AmountUsed, cardSafety.AmountLimit);
                }
            }
            catch { /* opportunistic diagnostic log — never blocks the audit tick */ }
            return PollPeriod;
        }

        try
        {
            // A token is acquired only when the cached one is not valid, so the PIN is used at
            // most once per tick.
            if (!_tokenService.HasValidToken)
                await _tokenService.AcquireTokenAsync(pin, _uid, _options.ReaderName, cancellationToken).ConfigureAwait(false);
        }
        catch (DaltedorException ex) when (ex.Code == ResponseCodes.CertificateValidationFailed)
        {
            // The DALTEDOR can't talk to TaxCore at all, so raise a throttled critical admin alert.
            if ((DateTime.UtcNow - _lastTlsAlertUtc) >= BlockedWarnInterval)
            {
                _lastTlsAlertUtc = DateTime.UtcNow;
                // The alert task is discarded, so the tick does not wait for it to be delivered.
                // The same 10-minute throttle pattern is used as for the other alerts.
                _ = _licenseSvc.NotifyAdminAsync(
                    "connectivity.tls_failure", "critical",
                    $"Card {_uid}: TaxCore's TLS certificate chain could not be trusted ({ex.Message}). " +
                    "Fiscalization is blocked until this is resolved.",
                    _optionsHolder.Value.Notifications.AdminAlertEmail);
            }
            // Rethrowing sends the failure to ExecuteAsync, which logs it and waits OnError before
            // the next tick.
            throw;
        }
        finally
        {
            // Clear PIN material from memory as soon as possible.
            System.Array.Clear(pin);
        }

        await _auditService.FlushEnvironmentAsync(environment, cancellationToken).ConfigureAwait(false);

        // Retry command acknowledgements that could not be sent on previous ticks.
        await CommandNotifier.RetryPendingAsync(_apiClient, _pendingAcks, _logger, cancellationToken).ConfigureAwait(false);

        // Commands are applied before the amount is read, so a POA accepted in this call is
        // already reflected in the status read below.
        var pendingExpected = await FetchAndProcessCommandsAsync(_uid, cancellationToken).ConfigureAwait(false);

        // Inspect card safety to decide the next poll period and whether to act.
        CardSafetyStatus status;
        using (var session = _secureElement.OpenSession(_options.ReaderName))
        {
            status = CardSafety.GetStatus(session);
        }

        var nearLimit = status.AmountLimit > 0m && status.UsedFraction >= _safety.WarnAtLimitFraction;

        MaybeAlertAmountThreshold(status, nearLimit);

        bool overLimit = status.AmountLocked;
        // The amount may rise by the next tick, so the cadence check is made again at the start
        // decision below with fresh values.
        _cadence.MayStart(nearLimit ? MinBetweenStarts : NormalPeriod);

        // The pending POA counts as applied when an accepted ForwardProofOfAudit arrived this
        // tick, when the amount is zero, or when the amount fell below its value at Start. For
        // example, a Start at 800 and a reading of 120 now count as applied.
        if (_cadence.AwaitingProof)
        {
            var amountAtStart = _cadence.AmountAtStart;
            var consumed = pendingExpected || status.AmountUsed == 0m;
            if (consumed ||
                (amountAtStart is { } preStart && status.AmountUsed < preStart))
            {
                _cadence.MarkProofApplied();
                // The outstanding-proof record for this card is cleared together with the cadence,
                // so both agree that no POA is pending.
                _outstandingProofs.Clear(uid);
                _eventLog.Record(uid, AuditEventKind.ProofApplied,
                    amountAtStart is { } s
                        ? $"Proof-of-Audit applied; {s:C} audited. Unaudited amount on the card is now {status.AmountUsed:C}."
                        : $"Proof-of-Audit applied; unaudited amount on the card is now {status.AmountUsed:C}.");
                _logger.LogInformation("Audit: SE amount reset. Next Audit Start in {Min} min.", NormalPeriod.TotalMinutes);
                return PollPeriod;
            }

            // A POA is pending: wait for it. A NEW Start is issued ahead of schedule (a SUPERSEDING
            // request) only if the SE is near its limit, MinBetweenStarts has elapsed since the last
            // Start, and the SE amount has not dropped below where the outstanding Start sits.
            var sincePending = DateTime.UtcNow - _cadence.LastStartUtc;
            // With no recorded start amount, the amount is treated as still rising. Example: start
            // mark 800, now 850, near the limit, 12 minutes since Start, so it supersedes. At 7
            // minutes it would keep waiting.
            var amountStillRising = amountAtStart is not { } startMark || status.AmountUsed > startMark;
            if (!nearLimit || sincePending < MinBetweenStarts || !amountStillRising)
                return overLimit && sincePending < LockedFastPollWindow ? LockedPollPeriod : NearLimitPeriod;

            _logger.LogWarning(
                "Audit: a POA has been pending since {LastStart:u} but the SE is still reaching its " +
                "limit — issuing a superseding Audit Start (FRCS Case 3) rather than waiting further.", _cadence.LastStartUtc);
            // No return follows, so control falls through to the Start logic with AwaitingProof
            // still true, and that forces wantStart.
            _eventLog.Record(uid, AuditEventKind.Superseded,
                $"POA pending since {_cadence.LastStartUtc:HH:mm:ss} but SE still near its limit — superseding with a new Start.");
        }

        // Resend a stored Audit Start before creating a new one. On success the stored request is
        // cleared; on failure it is kept for the next tick.
        var storedProof = _proofStore.Get(uid);
        if (storedProof != null)
        {
            if (await TrySubmitStartAsync(storedProof, status, uid, cancellationToken).ConfigureAwait(false))
                _proofStore.Clear(uid);
            return NearLimitPeriod;
        }

        // Start a new cycle when there is an unaudited amount and either a POA is being superseded,
        // signing is locked, or the cadence allows another Start.
        var wantStart = _cadence.AwaitingProof || overLimit || _cadence.MayStart(nearLimit ? MinBetweenStarts : NormalPeriod);
        // With a zero amount there is nothing to audit, even when a Start is otherwise wanted.
        if (!wantStart || status.AmountUsed <= 0m)
            return nearLimit ? NearLimitPeriod : PollPeriod; // nothing to do yet

        ProofOfAuditRequest proof;
        using (var session = _secureElement.OpenSession(_options.ReaderName))
        {
            proof = _auditService.BuildProofRequest(session);
        }

        // Saving only on failure means the next tick resends this exact request through the
        // stored-proof path instead of building a new one.
        if (!await TrySubmitStartAsync(proof, status, uid, cancellationToken).ConfigureAwait(false))
            _proofStore.Save(uid, proof);

        // After a Start the tick keeps polling fast for the POA, and faster still while signing is
        // locked.
        return overLimit ? LockedPollPeriod : NearLimitPeriod;
    }

    /// <summary>
    /// Sends an Audit Start request and, when it is accepted, marks the cycle started.
    /// Returns true on success, false when the request was not accepted or could not be sent.
    /// Shared by the fresh-Start and stored-proof-resend paths.
    /// </summary>
    private async Task<bool> TrySubmitStartAsync(
        ProofOfAuditRequest proof, CardSafetyStatus status, string uid, CancellationToken cancellationToken)
    {
        bool sent;
        try
        {
            // A thrown error and a false result both return false, and the caller decides whether
            // to keep the request.
            sent = await _auditService.SubmitProofRequestAsync(proof, cancellationToken).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            // FRCS could not be reached; the caller keeps the request and sends it again later.
            _logger.LogWarning(
                "Could not send the audit request to FRCS ({Message}). It is kept and re-sent " +
                "automatically. Check the internet connection; it retries automatically.", ex.Message);
            return false;
        }

        if (!sent)
        {
            _logger.LogWarning(
                "FRCS did not accept the audit request yet; the same request is re-sent automatically. " +
                "If this repeats for hours, press Get help in XPOS ESDC (Settings) or go to support.example.");
            return false;
        }

        // The amount recorded here comes from the status read earlier in the tick. It becomes
        // AmountAtStart, which the POA detection and the superseding check compare against.
        _cadence.MarkStarted(uid, status.AmountUsed);
        // Remember, per card, what this Audit Start covered.
        _outstandingProofs.SaveOutstandingProof(uid, proof);
        _eventLog.Record(uid, AuditEventKind.Started,
            $"Audit Start accepted (SE amount {status.AmountUsed:C}/{status.AmountLimit:C}); polling for the POA.");
        _logger.LogInformation("Audit started (SE amount {Used}/{Limit}); polling for the POA.", status.AmountUsed, status.AmountLimit);
        return true;
    }

    /// <summary>
    /// Raises <c>audit.threshold_exceeded</c> while the SE amount is near its limit, at most once
    /// per <see cref="BlockedWarnInterval"/>. Critical when signing is already locked.
    /// </summary>
    private void MaybeAlertAmountThreshold(CardSafetyStatus status, bool nearLimit)
    {
        if (!nearLimit) return;
        var now = DateTime.UtcNow;
        // This timestamp is separate from the PIN-warning and TLS-alert timestamps, so each alert
        // kind is throttled on its own.
        if ((now - _lastAmountAlertUtc) < BlockedWarnInterval) return;

        _lastAmountAlertUtc = now;
        // Locked signing raises a critical alert, while merely near the limit raises a warning.
        var severity = status.AmountLocked ? "critical" : "warning";
        var msg = status.AmountLocked
            ? $"Card {_uid}: unaudited amount has reached {status.UsedFraction:P0} of the Secure Element limit " +
              $"({status.AmountUsed}/{status.AmountLimit}) — signing is blocked until an audit resets it."
            : $"Card {_uid}: unaudited amount has reached {status.UsedFraction:P0} of the Secure Element limit " +
              $"({status.AmountUsed}/{status.AmountLimit}).";
        // The task is discarded, so a slow or failing notification does not hold up the tick.
        _ = _licenseSvc.NotifyAdminAsync(
            "audit.threshold_exceeded", severity, msg,
            _optionsHolder.Value.Notifications.AdminAlertEmail);
    }

    /// <summary>
    /// Fetches DALTEDOR status, keeps the commands for this UID, applies them and notifies the results.
    /// Returns <c>true</c> when at least one processed ForwardProofOfAudit command was accepted by
    /// the Secure Element. A failed fetch or an empty list returns <c>false</c>.
    /// </summary>
    private async Task<bool> FetchAndProcessCommandsAsync(string uid, CancellationToken cancellationToken)
    {
        DaltedorCommand[] commands;
        try
        {
            // The status call sends true as its body. A null response is treated as an empty
            // command list.
            commands = await _apiClient
                .PutAsync<bool, DaltedorCommand[]>("api/v3/daltedor/status", true, cancellationToken)
                .ConfigureAwait(false) ?? Array.Empty<DaltedorCommand>();
        }
        catch (Exception ex)
        {
            // A failed fetch returns false, so POA detection in the tick falls back to the amount
            // comparisons alone.
            _logger.LogWarning(
                "Could not reach FRCS to check for audit confirmations ({Reason}). " +
                "Check the internet connection; it retries automatically.", ex.GetBaseException().Message);
            return false;
        }

        // Commands for other UIDs are skipped here and get no result or acknowledgement from this
        // tick.
        var forUs = commands.Where(c => string.Equals(c.Uid, uid, StringComparison.OrdinalIgnoreCase)).ToList();

        if (forUs.Count == 0)
        {
            return false;
        }

        IReadOnlyList<CommandStatusResult> results;
        // A session is opened only when there is at least one command for this card.
        using (var session = _secureElement.OpenSession(_options.ReaderName))
        {
            results = _commandProcessor.Process(forUs, uid, session);
        }

        // The pending-ack store passed here is the same one that RetryPendingAsync reads at the
        // start of every tick.
        await CommandNotifier.NotifyAllProcessedAsync(_apiClient, results, _logger, cancellationToken, _pendingAcks).ConfigureAwait(false);

        // Only a ForwardProofOfAudit command that the Secure Element accepted confirms the audit.
        var proofCommandIds = forUs
            .Where(c => c.Type == DaltedorCommandType.ForwardProofOfAudit)
            .Select(c => c.CommandId)
            .ToHashSet();
        return proofCommandIds.Count > 0
            && results.Any(r => proofCommandIds.Contains(r.CommandId) && r.Success);
    }
}
