/*
 * Moves audit data between the queue, the card and the tax authority's API. Invoices are packaged
 * and enqueued. The flush methods pull ready rows, and FlushEntitiesAsync submits them one at a
 * time: it removes verified rows, counts retries, parks rejected rows and stops at the first
 * transport failure. For proof of audit, BuildProofRequest starts an audit on the card and
 * captures its amount, and SubmitProofRequestAsync posts it. CompleteAudit later passes the
 * returned proof to the card's EndAudit.
 */
using System.Security.Cryptography;
using Microsoft.Extensions.Logging;
using Daltedor.Core.Storage;
using Daltedor.Networking;
using Daltedor.SmartCard.SecureElement;

namespace Daltedor.Core.Audit;

/// <summary>Packages a signed invoice with the FRCS TaxCore RSA key and submits it to <c>POST /api/v3/daltedor/audit</c>.</summary>
public sealed class AuditService : IAuditService
{
  private readonly IDaltedorApiClient apiClient;
  private readonly IAuditQueue queue;
  private readonly ILogger<AuditService> logger;

  /// <summary>Creates an <see cref="AuditService"/>.</summary>
  public AuditService(IDaltedorApiClient apiClient, IAuditQueue queue, ILogger<AuditService> logger)
  {
    this.apiClient = apiClient;
    this.queue = queue;
    this.logger = logger;
  }

  /// <inheritdoc/>
  public AuditPackageRequest PackageInvoice(string invoiceJson, string invoiceNumber, RSA taxCorePublicKey)
    => AuditPackager.CreatePackage(invoiceJson, invoiceNumber, taxCorePublicKey);

  /// <inheritdoc/>
  public void Enqueue(AuditPackageRequest package, string environment, string uid)
    => queue.Enqueue(AuditPackageEntity.FromRequest(package, environment, uid));

  /// <inheritdoc/>
  public Task<int> FlushAsync(string uid, CancellationToken cancellationToken = default)
    => FlushEntitiesAsync(queue.GetReady(uid), cancellationToken);

  /// <inheritdoc/>
  public Task<int> FlushEnvironmentAsync(string environment, CancellationToken cancellationToken = default)
    => FlushEntitiesAsync(queue.GetReadyForEnvironment(environment).Where(p => p.Status != AuditPackageStatus.Failed), cancellationToken);

  /// <summary>Submits a batch of queued audit packages, updating retry/sent/failed state.</summary>
  private async Task<int> FlushEntitiesAsync(IEnumerable<AuditPackageEntity> entities, CancellationToken cancellationToken)
  {
    // Materialized once, so batch.Count can report how many rows were never attempted after an
    // early break.
    var batch = entities.ToList();
    var submitted = 0;
    var retry = 0;
    var parked = 0;
    var attempted = 0;
    string? transportError = null;

    foreach (var entity in batch)
    {
      attempted++;
      try
      {
        var result = await SubmitAuditPackageAsync(entity.ToRequest(), cancellationToken).ConfigureAwait(false);
        // Both a null reply and a reply without a status are retried rather than parked.
        if (result?.Status is null)
        {
          queue.IncrementRetry(entity);
          retry++;
          logger.LogWarning("Audit {Invoice}: no status returned; will retry.", entity.InvoiceNumber);
        }
        else if (result.Status == AuditSendStatus.InvoiceVerified)
        {
          // Only a verified package leaves the queue and counts toward the returned total.
          queue.Remove(entity);
          submitted++;
        }
        else if (result.Status == AuditSendStatus.InvoiceCantBeStored)
        {
          // Status 1 = TaxCore could not store the invoice — TRANSIENT: the amount is still
          // counted on the card, so the record must be retried, never parked.
          queue.IncrementRetry(entity);
          retry++;
          logger.LogWarning("Audit {Invoice}: TaxCore could not store it (status 1); will retry.", entity.InvoiceNumber);
        }
        else
        {
          // Any other status is a permanent rejection — retrying is pointless, so park it.
          queue.MarkFailed(entity);
          // Parked rows are not sent again by FlushEnvironmentAsync, which filters out Failed
          // rows.
          parked++;
          logger.LogError(
              "FRCS rejected invoice record {Invoice} (status {Status}). It is kept on this PC but not re-sent. What to do: press Get help in XPOS ESDC (Settings) or go to support.vendor.example.",
              entity.InvoiceNumber, result.Status);
        }
      }
      catch (OperationCanceledException) when (cancellationToken.IsCancellationRequested)
      {
        // Only a cancellation the caller requested propagates; a TaskCanceledException without it,
        // such as a timeout, falls to the transport branch.
        throw;
      }
      catch (Exception ex) when (!IsTransportFailure(ex))
      {
        // Application-side bug (encryption failure, corrupt staged row, mapping error). Not a
        // statement about FRCS being unreachable — do NOT shout "check the internet connection".
        // Handled per iteration so a poison record cannot end the batch.
        queue.IncrementRetry(entity);
        // The loop continues after this, so one bad row does not stop the others.
        retry++;
        logger.LogError(ex, "Audit {Invoice} submission failed; will retry.", entity.InvoiceNumber);
      }
      catch (Exception ex)
      {
        queue.IncrementRetry(entity);
        retry++;
        // The outer message is often generic with the real cause (DNS, refused, reset) in
        // InnerException — GetBaseException() digs to it.
        transportError = ex.GetBaseException().Message;
        logger.LogWarning(
          "Invoice record {Invoice} could not be sent to FRCS ({Error}). It is kept and re-sent next cycle (attempt {Attempt}). Check the internet connection.",
          entity.InvoiceNumber, transportError, entity.RetryCount);
        // Later rows are not attempted; they stay queued and show up in the waiting count.
        break; // Transport failure (incl. timeouts): FRCS unreachable — stop, retry on next flush.
      }
    }

    // An empty batch logs nothing.
    if (attempted > 0)
    {
      logger.LogInformation(
        "Audit packages: {Sent} sent, {Retry} to retry, {Parked} parked, {Waiting} waiting for the next cycle{Network}.",
        submitted, retry, parked, batch.Count - attempted,
        transportError is null ? string.Empty : " (network unavailable)");
    }

    // Retried and parked packages are not counted.
    return submitted;
  }

  /// <summary>True when the exception chain shows the FRCS link is down (transport), not an app bug.</summary>
  private static bool IsTransportFailure(Exception ex)
  {
    // The InnerException chain is walked recursively, so a wrapper around, e.g., a SocketException
    // still counts as transport.
    return ex is HttpRequestException or TimeoutException
                    or TaskCanceledException or IOException or System.Net.Sockets.SocketException
      || (ex.InnerException is { } inner && IsTransportFailure(inner));
  }

  /// <inheritdoc/>
  public Task<AuditDataStatus?> SubmitAuditPackageAsync(AuditPackageRequest package, CancellationToken cancellationToken = default)
    => apiClient.PostAsync<AuditPackageRequest, AuditDataStatus>("api/v3/daltedor/audit", package, cancellationToken);

  /// <inheritdoc/>
  public async Task<bool> StartProofOfAuditAsync(ISecureElementSession session, CancellationToken cancellationToken = default)
  {
    var request = BuildProofRequest(session);
    return await SubmitProofRequestAsync(request, cancellationToken).ConfigureAwait(false);
  }

  /// <inheritdoc/>
  public ProofOfAuditRequest BuildProofRequest(ISecureElementSession session)
  {
    ArgumentNullException.ThrowIfNull(session);
    // The card is put into audit before the submit is attempted, so the returned request must be
    // kept if the submit fails.
    var encryptedPayload = session.StartAudit();
    // Read after StartAudit, so Sum and Limit are the values the card reports once this audit has
    // begun.
    var amount = session.GetAmountStatus();
    // Sum/Limit as the card reports them — NOT zero-padded: a freshly formatted card's
    // 00000 must be sent as "0", the limit as "5000".
    return new ProofOfAuditRequest
    {
      AuditRequestPayload = Convert.ToBase64String(encryptedPayload),
      Sum = amount.SaleRefundRaw,
      Limit = amount.LimitRaw,
    };
  }

  /// <inheritdoc/>
  public async Task<bool> SubmitProofRequestAsync(ProofOfAuditRequest proof, CancellationToken cancellationToken = default)
  {
    ArgumentNullException.ThrowIfNull(proof);
    var accepted = await apiClient.PostAsync("api/v3/daltedor/audit-proof", proof, cancellationToken).ConfigureAwait(false);
    // INFO: this line is what confirms FRCS actually accepted the Start.
    logger.LogInformation("Proof-of-audit submitted (sum={Sum}, limit={Limit}): {Accepted}", proof.Sum, proof.Limit, accepted);
    return accepted;
  }

  /// <inheritdoc/>
  public EndAuditOutcome CompleteAudit(ISecureElementSession session, string proofBase64)
  {
    ArgumentNullException.ThrowIfNull(session);
    // A malformed base64 string throws here, before the card is touched.
    var proofBytes = Convert.FromBase64String(proofBase64);
    var result = session.EndAudit(proofBytes);
    if (result == EndAuditOutcome.Applied)
    {
      logger.LogInformation("Audit completed (EndAudit): the card cleared the audited amount. Invoices signed after the audit started stay unaudited until the next one.");
    }
    else if (result == EndAuditOutcome.Superseded)
    {
      logger.LogWarning("Audit confirmation not applied (it was for an older audit). Nothing to do: the app waits for the current one.");
    }
    // Any outcome other than Applied or Superseded is returned without a log entry.
    return result;
  }
}
