/*
 * Remembers the one card UID whose tax rates were provisioned, under a lock, so a provisioning
 * pull is needed only when no card or a different card was recorded.
 */
namespace Daltedor.Core.Commands;

/// <summary>
/// Tracks which card has already had its tax rates provisioned, so the TaxRates pull
/// is retried only when a different (or no) card has been provisioned.
/// </summary>
public sealed class TaxRateProvisioning
{
    private readonly object _gate = new();
    private string? _uid;

    /// <summary>
    /// The card that has already been provisioned, or <see langword="null"/> if none.
    /// Read under the lock.
    /// </summary>
    public string? ProvisionedUid { get { lock (_gate) return _uid; } }

    /// <summary>
    /// Whether <paramref name="uid"/> still needs the once-per-card TaxRates pull.
    /// </summary>
    public bool NeedsProvisioning(string uid)
    {
        lock (_gate)
            return _uid is null || !string.Equals(_uid, uid, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Records that <paramref name="uid"/> has been provisioned. Does NOT by itself pull anything.
    /// </summary>
    public void MarkProvisioned(string uid)
    {
        // Only the last UID is kept, so marking a second card makes the first one need
        // provisioning again.
        lock (_gate) _uid = uid;
    }
}
