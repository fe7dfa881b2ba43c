/*
 * Provides a one-slot wakeup. Kick releases a semaphore capped at one count, and WaitAsync waits
 * on it with a timeout, so a loop runs either on its interval or as soon as something kicks it.
 */
namespace Daltedor.Core.Audit;

/// <summary>
/// Lets other services wake the periodic audit loop instead of waiting out its interval.
/// Signals are coalesced: any number of kicks while one is already pending is one wakeup.
/// </summary>
public sealed class AuditTrigger
{
  /// <summary>
  /// Starts at zero so the first wait blocks; the maximum of one makes extra kicks throw and
  /// coalesce.
  /// </summary>
  private readonly SemaphoreSlim _signal = new(0, 1);

  /// <summary>Wake periodic loops now; redundant kicks while one is pending are no-ops.</summary>
  public void Kick()
  {
    try
    {
      _signal.Release();
    }
    catch (SemaphoreFullException)
    {
      // Already pending — coalesce.
    }
  }

  /// <summary>
  /// Wait for a kick, or until <paramref name="timeout"/> elapses (the loop's normal
  /// housekeeping interval). Returns true when kicked.
  /// </summary>
  public Task<bool> WaitAsync(TimeSpan timeout, CancellationToken cancellationToken)
    => _signal.WaitAsync(timeout, cancellationToken);
}
