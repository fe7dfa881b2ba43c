/*
 * Runs one audit cycle for the card named by uid over an open secure-element session. It first
 * reconciles the cadence with the card now present and flushes queued invoice packages. It then
 * does one of three things: resubmits a stored unaccepted proof-of-audit request, builds and
 * submits a new one, or skips the Start under the cadence. After that it polls the status
 * endpoint, hands only this card's commands to the processor and acknowledges them. Finally it
 * compares the card's raw amount before and after to detect a reset. The cadence, proof store,
 * outstanding-proof store and event log carry the pending request and its Start time from one
 * cycle to the next.
 */
using Microsoft.Extensions.Logging;
using Daltedor.Core.Commands;
using Daltedor.Networking;

namespace Daltedor.Core.Audit;

/// <summary>
/// Drives complete END → START audit cycles so the go-live "machine lock" clears on its own.
/// </summary>
/// <remarks>
/// <list type="bullet">
/// <item><description>
/// The card counts Sales and Refunds against an amount limit until the next audit. Every cycle
/// this orchestrator flushes the pending invoice audit packages to FRCS so all Sales/Refunds
/// declared since the last cycle are counted.
/// </description></item>
/// <item><description>
/// This orchestrator issues one
/// <see cref="Daltedor.SmartCard.SecureElement.ISecureElementSession.StartAudit"/> per cycle — unless
/// one is already awaiting its proof (per-card cadence, see <see cref="AuditCadence"/>).
/// </description></item>
/// <item><description>
/// The StartAudit response carries an encrypted proof-of-audit request; it is sent straight to
/// FRCS's <c>api/v3/daltedor/audit-proof</c> endpoint.
/// </description></item>
/// <item><description>
/// FRCS replies on its status poll with an encrypted proof-of-audit command
/// (<see cref="DaltedorCommandType.ForwardProofOfAudit"/>) that is forwarded to the card; the card then
/// confirms and clears the amount.
/// </description></item>
/// </list>
/// </remarks>
public sealed class AuditOrchestrator(
  IAuditService auditService,
  ICommandProcessor commandProcessor,
  IDaltedorApiClient apiClient,
  AuditCadence cadence,
  Daltedor.Core.Storage.IAuditProofStore proofStore,
  Daltedor.Core.Storage.IPendingAckStore pendingAcks,
  Daltedor.Core.Storage.IAuditEventLogStore eventLog,
  Daltedor.Core.Storage.ILocalAuditBoundaryStore outstandingProofs,
  ILogger<AuditOrchestrator> logger) : IAuditOrchestrator
{

  /// <summary>Tries to send a proof-of-audit request; an unreachable FRCS is a retryable failure, not a crash.</summary>
  private async Task<bool> TrySubmitAsync(ProofOfAuditRequest proof, CancellationToken cancellationToken)
  {
    // Every exception becomes false, not only transport ones, so callers fall back to keeping or
    // saving the request for the next run.
    try
    {
      return await auditService.SubmitProofRequestAsync(proof, cancellationToken).ConfigureAwait(false);
    }
    catch (Exception ex)
    {
      logger.LogWarning("Audit-proof request failed to send (transport); will retry the same request. {Message}", ex.Message);
      return false;
    }
  }

  /// <inheritdoc/>
  public async Task<AuditCycleResult> RunCycleAsync(
    Daltedor.SmartCard.SecureElement.ISecureElementSession session,
    string uid,
    CancellationToken cancellationToken = default)
  {
    // These checks run before any state is touched; uid keys every store and the command filter
    // below.
    ArgumentNullException.ThrowIfNull(session);
    ArgumentException.ThrowIfNullOrWhiteSpace(uid);

    // A POA was awaiting a specific card and that card is physically gone, but a
    // DIFFERENT card is now present with no POA of its own. The await belongs to the old card:
    // drop its now-useless poll targets and force a fresh START for this card before anything
    // else runs. The check keys on THE CARD — re-inserting the very same card still matches and
    // completes the pending proof as before.
    if (cadence.ReconcileCard(uid) is { } orphanedCard)
    {
      // Only the old card's stored unaccepted request is discarded; the current card's entry is
      // left for the pending-proof check below.
      proofStore.Clear(orphanedCard);
      logger.LogInformation("Audit was awaiting a POA for card {Old}, but {New} is now present — cadence reset for a clean POA cycle.", orphanedCard, uid);
    }

    // 1) Count every Sale/Refund declared since the last cycle.
    var packagesSubmitted = await auditService.FlushAsync(uid, cancellationToken).ConfigureAwait(false);

    // Read after the flush and before any Start, this is both the amount recorded at Start and the
    // baseline for the reset check at the end.
    var before = session.GetAmountStatus();

    // Superseding needs a pending proof and at least MinBetweenStarts since the last Start; e.g.
    // with a minimum of 30 minutes and a Start 40 minutes ago it is true, with a Start 10 minutes
    // ago it is false.
    var superseding = cadence.AwaitingProof && DateTime.UtcNow - cadence.LastStartUtc >= AuditCadence.MinBetweenStarts;
    if (superseding)
    {
      // The stuck-in-recovery escape valve (FRCS Case 3: re-issue Start when the POA is lost),
      // surfaced on ON-DEMAND runs too — the user pressing "Run audit" while a POA is pending
      // must get a fresh Start, not an endless stream of Ends polling a dead request.
      logger.LogWarning(
        "RunAudit: a POA has been pending since {LastStart:u} — issuing a superseding Audit Start (FRCS Case 3) for this on-demand run.",
        cadence.LastStartUtc);
      eventLog.Record(uid, Storage.AuditEventKind.Superseded,
        $"POA pending since {cadence.LastStartUtc:HH:mm:ss} — superseding with a new Start (on-demand run).");
    }

    // 2) A request still awaiting FRCS's accept is retried as is (store-and-retry, no error
    // surfaced): a transport failure is expected while we wait for FRCS, so retry the SAME
    // request without issuing a new Start or another card command.
    var pendingProof = proofStore.Get(uid);
    // A stored unaccepted request wins over both superseding and the cadence, so no new Start is
    // built while one still waits to be accepted.
    if (pendingProof is not null)
    {
      if (await TrySubmitAsync(pendingProof, cancellationToken).ConfigureAwait(false))
      {
        // The cadence is marked started only once the request is accepted, not when it was first
        // built.
        cadence.MarkStarted(uid, before.SaleRefund);
        outstandingProofs.SaveOutstandingProof(uid, pendingProof);
        eventLog.Record(uid, Storage.AuditEventKind.Started, $"Audit Start accepted (retry of a previously-unaccepted request; SE amount {before.SaleRefund:C}/{before.Limit:C}); polling for the POA.");
        // Clearing comes last, so if an earlier step throws, the request stays stored and is
        // retried next run.
        proofStore.Clear(uid);
      }
      else
      {
        logger.LogWarning("FRCS still did not accept the pending audit-proof request; will retry the same request next run.");
      }
    }
    else if (superseding || cadence.MayStart(AuditCadence.MinBetweenStarts))
    {
      // 3) One audit START per cycle.
      var proof = auditService.BuildProofRequest(session);
      // Building the request already ran StartAudit on the card, so a failed submit saves this
      // exact request instead of letting the next cycle issue another Start.
      if (await TrySubmitAsync(proof, cancellationToken).ConfigureAwait(false))
      {
        cadence.MarkStarted(uid, before.SaleRefund);
        outstandingProofs.SaveOutstandingProof(uid, proof);
        eventLog.Record(uid, Storage.AuditEventKind.Started, $"Audit Start accepted (SE amount {before.SaleRefund:C}/{before.Limit:C}); polling for the POA.");
      }
      else
      {
        proofStore.Save(uid, proof);
        logger.LogWarning("FRCS did not accept the audit-proof request; will retry the same request next run instead of a new Start.");
      }
    }
    else
    {
      logger.LogInformation(
        "Audit Start skipped (cadence): awaiting a POA or within the {Min}-min minimum.",
        AuditCadence.MinBetweenStarts.TotalMinutes);
    }

    // 4) Commands delivered on the status poll: for an audit the one that arrives is the
    //    ForwardProofOfAudit.
    DaltedorCommand[] commands;
    try
    {
      // A null reply is treated as no commands.
      commands = await apiClient.PutAsync<bool, DaltedorCommand[]>("api/v3/daltedor/status", true, cancellationToken).ConfigureAwait(false)
                 ?? [];
    }
    catch (Exception ex)
    {
      // Unreachable FRCS is transient — the heartbeat retries on the next interval.
      logger.LogWarning("Could not reach FRCS to check for audit confirmations ({Message}). Check the internet connection; it retries automatically.", ex.Message);
      // With an empty array the rest of the cycle still runs, so the reset check and the result
      // are produced even when the poll fails.
      commands = [];
    }

    // A POA belongs to the single card it was destined for. Only that card's
    // ForwardProofOfAudit is forwarded to the SE — another card's command in the same batch
    // must not be, so a delayed proof can never close a DIFFERENT card's audit cycle.
    var commandsForThisCard = commands.Where(c => string.Equals(c.Uid, uid, StringComparison.OrdinalIgnoreCase)).ToList();
    // This only reports that a proof command for this card arrived; whether the card applied it is
    // judged separately by the amount drop.
    var proofReceived = commandsForThisCard.Any(c => c.Type == DaltedorCommandType.ForwardProofOfAudit);
    // The processor is skipped when nothing is addressed to this card, which leaves
    // CommandsProcessed at zero.
    var results = commandsForThisCard.Count > 0
      ? commandProcessor.Process(commandsForThisCard, uid, session)
      : [];

    // Acknowledge the delivery itself rather than riding on the next invoice's NextMessages.
    await CommandNotifier.NotifyAllProcessedAsync(apiClient, results, logger, cancellationToken, pendingAcks).ConfigureAwait(false);

    var after = session.GetAmountStatus();
    // Raw values are compared: a before of 1200 and an after of 0 is a reset, while an unchanged
    // or higher amount is not.
    var reset = after.SaleRefundRaw < before.SaleRefundRaw;
    if (reset)
    {
      // Cadence and the outstanding proof are cleared only on an observed drop, so the Start stays
      // pending when a command arrived but the card did not apply it.
      cadence.MarkProofApplied();
      outstandingProofs.Clear(uid);
      eventLog.Record(uid, Storage.AuditEventKind.ProofApplied,
        $"Proof-of-Audit applied; unaudited amount on the card is now {after.SaleRefund:C} (was {before.SaleRefund:C}).");
    }

    logger.LogInformation(
      "Audit cycle for {Uid}: {Packages} package(s) submitted, {Commands} command(s), proof {Proof}, amount {Before}->{After} (limit {Limit}), reset={Reset}.",
      uid, packagesSubmitted, results.Count, proofReceived, before.SaleRefund, after.SaleRefund, after.Limit, reset);

    // The limit reported is the one read after the cycle.
    return new AuditCycleResult(reset, before.SaleRefund, after.SaleRefund, after.Limit, packagesSubmitted, results.Count, proofReceived);
  }

}
