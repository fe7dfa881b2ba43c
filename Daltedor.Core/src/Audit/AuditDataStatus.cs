namespace Daltedor.Core.Audit;

/// <summary>
/// Audit data status with the pending commands to act on.
/// </summary>
public sealed class AuditDataStatus
{
    /// <summary>Send status, when present.</summary>
    public AuditSendStatus? Status { get; set; }
    /// <summary>Pending commands to act on.</summary>
    public DaltedorCommand[]? Commands { get; set; }
}
