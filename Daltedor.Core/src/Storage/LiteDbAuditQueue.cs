/*
 * Stores finished day-audit packages in one LiteDB collection, indexed on Uid, so queued work
 * survives restarts. A caller enqueues a package, reads it back by Uid or by environment, then
 * either removes it after success, bumps its retry count or marks it failed. A failed package
 * drops out of GetReady but stays stored until DeleteForUid runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LiteDB;
using Daltedor.Core.Fiscalization;

namespace Daltedor.Core.Storage;

/// <summary>
/// Persistent audit queue backed by LiteDB. Survives process restarts.
/// </summary>
public sealed class LiteDbAuditQueue : IAuditQueue
{
    private const string Collection = "auditQueue";

    private readonly DaltedorDatabase _database;

    public LiteDbAuditQueue(DaltedorDatabase database)
    {
        _database = database;
    }

    private ILiteCollection<AuditPackageEntity> Queue
    {
        // Every access fetches the collection again and calls EnsureIndex on Uid, so no member
        // needs a separate setup step before using Queue.
        get
        {
            var col = _database.Db.GetCollection<AuditPackageEntity>(Collection);
            col.EnsureIndex(x => x.Uid);
            return col;
        }
    }

    /// <summary>Store one finished day-audit package for reliable replay.</summary>
    public void Enqueue(AuditPackageEntity package)
    {
        ArgumentNullException.ThrowIfNull(package);
        Queue.Insert(package);
    }

    /// <summary>
    /// Packages to send for one UID, excluding those marked as failed.
    /// </summary>
    public IReadOnlyList<AuditPackageEntity> GetReady(string uid)
    {
        // The Uid match runs as a database query, and the status filter runs in memory afterwards.
        // Failed packages are still read but not returned, while Retry packages stay included.
        return Queue.Find(p => p.Uid == uid)
            .Where(p => p.Status != AuditPackageStatus.Failed)
            .ToList();
    }

    /// <summary>
    /// Packages for one environment, across all UIDs.
    /// </summary>
    public IReadOnlyList<AuditPackageEntity> GetReadyForEnvironment(string environment)
    {
        // There is no status filter here, so failed packages are returned too, unlike GetReady.
        return Queue.Find(p => p.Environment == environment).ToList();
    }

    /// <summary>
    /// Deletes one queued package after a successful live submission.
    /// </summary>
    public void Remove(AuditPackageEntity package)
    {
        Queue.Delete(package.Id);
    }

    /// <summary>
    /// Increment retry count and set status for a package.
    /// </summary>
    public void IncrementRetry(AuditPackageEntity package)
    {
        package.RetryCount++;
        package.Status = AuditPackageStatus.Retry;
        // Update writes the mutated object back by its Id, so the caller's instance and the stored
        // document change together.
        Queue.Update(package);
    }

    /// <summary>
    /// Marks a package as failed.
    /// </summary>
    public void MarkFailed(AuditPackageEntity package)
    {
        package.Status = AuditPackageStatus.Failed;
        Queue.Update(package);
    }

    /// <summary>
    /// Deletes every queued package for a UID (device removal).
    /// </summary>
    public void DeleteForUid(string uid)
    {
        Queue.DeleteMany(p => p.Uid == uid);
    }

    /// <summary>
    /// Count of queued packages for a UID.
    /// </summary>
    public int Count(string uid)
    {
        // Failed packages are counted too, so this can exceed GetReady(uid).Count.
        return Queue.Count(p => p.Uid == uid);
    }
}
