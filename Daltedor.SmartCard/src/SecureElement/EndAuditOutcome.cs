namespace Daltedor.SmartCard.SecureElement;

/// <summary>
/// Results of End Audit: whether the proof of audit was applied, superseded a running
/// audit, or was ignored because no audit was running.
/// </summary>
public enum EndAuditOutcome
{
    /// <summary>Proof of audit applied.</summary>
    Applied,
    /// <summary>Running audit replaced.</summary>
    Superseded,
    /// <summary>No running audit — proof of audit value ignored.</summary>
    NoAuditRunning,
}
