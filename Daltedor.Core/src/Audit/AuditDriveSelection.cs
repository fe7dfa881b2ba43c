/*
 * Holds the operator's export-drive choices under one lock. Accept records the confirmed serial
 * and parks the volume for the export path, which collects it once through TryTakePendingAudit.
 * Decline adds serials to a set that IsDeclined checks and that nothing here ever empties.
 * RaiseUnknownDriveInserted invokes subscribers synchronously on the calling thread.
 */
namespace Daltedor.Core.Audit;

/// <summary>
/// The export-drive selection for the audit pipeline. The operator accepts a removable drive,
/// which is remembered by volume <b>serial number</b>; a declined drive is remembered per serial
/// for the lifetime of the process. An unknown drive is surfaced through
/// <see cref="UnknownDriveInserted"/>. Singleton in DI — <see cref="SelectedVolumeSerial"/>,
/// <see cref="UnknownDriveInserted"/>, and the declined set are app-lifetime state.
/// </summary>
public sealed class AuditDriveSelection
{
    readonly object _gate = new();
    /// <summary>
    /// Accepting a drive does not remove its serial from this set, so one serial can be both
    /// selected and declined.
    /// </summary>
    readonly HashSet<uint> _declined = [];
    uint? _serial;
    RemovableVolumeInfo? _pendingAudit;

    /// <summary>
    /// The last export drive the operator confirmed (&quot;Use this drive&quot;), by volume
    /// serial number. <c>null</c> until one is confirmed.
    /// </summary>
    public uint? SelectedVolumeSerial
    {
        get { lock (_gate) return _serial; }
        // Setting the serial directly does not park a pending volume; only Accept does that.
        set { lock (_gate) _serial = value; }
    }

    /// <summary>
    /// Raised for a drive the operator hasn't accepted yet. Subscribers must marshal to the UI thread.
    /// </summary>
    public event Action<RemovableVolumeInfo>? UnknownDriveInserted;

    /// <summary>Fires the <see cref="UnknownDriveInserted"/> prompt for a newly observed drive.</summary>
    internal void RaiseUnknownDriveInserted(RemovableVolumeInfo volume) =>
        UnknownDriveInserted?.Invoke(volume);

    /// <summary>Operator chose &quot;Use this drive&quot; — remember this exact serial and keep the drive pending for the audit export.</summary>
    public void Accept(RemovableVolumeInfo volume)
    {
        ArgumentNullException.ThrowIfNull(volume);
        lock (_gate)
        {
            _serial = volume.Serial;
            _pendingAudit = volume;
        }
    }

    /// <summary>Operator clicked &quot;Not now&quot; — remember per-serial for the lifetime of the process.</summary>
    public void Decline(uint serial)
    {
        lock (_gate) _declined.Add(serial);
    }

    /// <summary>True when the operator has declined this serial during the current process lifetime.</summary>
    public bool IsDeclined(uint serial)
    {
        lock (_gate) return _declined.Contains(serial);
    }

    /// <summary>
    /// Takes the drive last accepted by the operator, clearing it so the caller handles it exactly once.
    /// </summary>
    internal bool TryTakePendingAudit(out RemovableVolumeInfo volume)
    {
        lock (_gate)
        {
            // When nothing is pending, the method returns false and volume is null despite its
            // non-nullable type, so callers may read it only after a true result.
            volume = _pendingAudit!;
            var had = _pendingAudit is not null;
            _pendingAudit = null;
            return had;
        }
    }
}
