/*
 * The audit-package states and audit-log kinds (both stored by LiteDB) and the storage contracts
 * the core's LiteDB stores implement.
 */
using Daltedor.Core.Audit;

namespace Daltedor.Core.Storage;

/// <summary>
/// Values are implicit, Pending 0, Retry 1, Failed 2, so inserting a member ahead of another shifts
/// the later values.
/// </summary>
public enum AuditPackageStatus
{
    Pending,
    Retry,
    Failed,
}

/// <summary>
/// Implicit values follow declaration order, Started 0 through ProofApplied 2.
/// </summary>
public enum AuditEventKind
{
    Started,
    Superseded,
    ProofApplied,
}

public interface IAuditQueue
{
    /// <summary>
    /// GetReady selects by uid and GetReadyForEnvironment by environment, while Remove,
    /// IncrementRetry and MarkFailed take the package entity itself.
    /// </summary>
    void Enqueue(AuditPackageEntity package);
    IReadOnlyList<AuditPackageEntity> GetReady(string uid);
    IReadOnlyList<AuditPackageEntity> GetReadyForEnvironment(string environment);
    void Remove(AuditPackageEntity package);
    void IncrementRetry(AuditPackageEntity package);
    void MarkFailed(AuditPackageEntity package);
    int Count(string uid);
}

public interface IAuditProofStore
{
    /// <summary>
    /// The nullable return lets a uid with no saved proof answer null.
    /// </summary>
    ProofOfAuditRequest? Get(string uid);
    void Save(string uid, ProofOfAuditRequest proof);
    void Clear(string uid);
}

public interface ILocalAuditBoundaryStore
{
    void Save(string uid, LocalAuditBoundary boundary);
    LocalAuditBoundary? Get(string uid);
    void Clear(string uid);
    void SaveOutstandingProof(string uid, ProofOfAuditRequest proof);
}

public interface IPendingAckStore
{
    /// <summary>
    /// Entries are keyed by the command Guid that Remove takes, and each carries that command's
    /// success flag.
    /// </summary>
    void Enqueue(Guid commandId, bool success);
    IReadOnlyList<(Guid CommandId, bool Success)> GetAll();
    void Remove(Guid commandId);
}

public interface IAuditEventLogStore
{
    void Record(string? uid, AuditEventKind kind, string message);
    IReadOnlyList<AuditEvent> GetRecent(string? uid, int count = 10);
}

public interface IPinLockoutStore
{
    int GetFailureCount(string uid);
    bool RequiresElevation(string uid);
    int RecordFailure(string uid);
    void RecordSuccess(string uid);
}

public interface IClockWatermarkStore
{
    DateTime? Read();
    void Advance(DateTime utc);
}
