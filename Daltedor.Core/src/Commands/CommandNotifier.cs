/*
 * Reports processed command results to the server and keeps a store of acknowledgements still
 * owed. NotifyAllProcessedAsync sends one notification per result, in order. It removes
 * acknowledged ids from the store and queues the rest. RetryPendingAsync later resends whatever
 * the store holds and removes each one the server acknowledges. The two methods share state only
 * through the IPendingAckStore passed to them.
 */
using Microsoft.Extensions.Logging;
using Daltedor.Core.Storage;
using Daltedor.Networking;

namespace Daltedor.Core.Commands;

public static class CommandNotifier
{
    /// <summary>
    /// With no store passed, failures are only logged and nothing is kept for retry.
    /// </summary>
    public static async Task NotifyAllProcessedAsync(
        this IDaltedorApiClient apiClient,
        IEnumerable<CommandStatusResult> results,
        ILogger logger,
        CancellationToken cancellationToken = default,
        IPendingAckStore pendingAcks = null)
    {
        foreach (var result in results)
        {
            try
            {
                var acknowledged = await apiClient
                    .NotifyCommandProcessedAsync(result.CommandId, result.Success, cancellationToken)
                    .ConfigureAwait(false);

                if (acknowledged)
                    pendingAcks?.Remove(result.CommandId);
                else
                    pendingAcks?.Enqueue(result.CommandId, result.Success);
            }
            catch (Exception ex)
            {
                logger.LogWarning(ex, "Notify Command Processed for {CommandId} failed; queued for retry.", result.CommandId);
                // A cancellation exception is caught here like any other failure, so that result
                // is queued and the loop moves on to the next one.
                pendingAcks?.Enqueue(result.CommandId, result.Success);
            }
        }
    }

    public static async Task RetryPendingAsync(
        this IDaltedorApiClient apiClient,
        IPendingAckStore pendingAcks,
        ILogger logger,
        CancellationToken cancellationToken = default)
    {
        foreach (var (commandId, success) in pendingAcks.GetAll())
        {
            try
            {
                var acknowledged = await apiClient
                    .NotifyCommandProcessedAsync(commandId, success, cancellationToken)
                    .ConfigureAwait(false);

                // An unacknowledged or failing retry leaves its entry queued for the next call.
                if (acknowledged)
                    pendingAcks.Remove(commandId);
            }
            catch (Exception ex)
            {
                logger.LogWarning(ex, "Retry of Notify Command Processed for {CommandId} failed.", commandId);
            }
        }
    }
}
