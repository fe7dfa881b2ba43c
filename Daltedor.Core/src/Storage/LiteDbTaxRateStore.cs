/*
 * Keeps tax-rate groups per device UID in one LiteDB collection, each group wrapped together with
 * its owning UID. UpdateTaxRateGroups replaces a UID's whole set inside a transaction, and
 * GetActiveTaxRateGroup and GetAll read that set back. The overloads without a uid all use the
 * fixed key "__legacy__", so all their callers share a single set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using LiteDB;
using Daltedor.Core.Commands;
using Daltedor.Core.Fiscalization;

namespace Daltedor.Core.Storage;

/// <summary>
/// Stores tax-rate groups per UID, backed by LiteDB.
/// </summary>
public sealed class LiteDbTaxRateStore : ITaxRateStore
{
    /// <summary>
    /// One stored tax-rate group together with the UID that owns it.
    /// </summary>
    private sealed class Entry
    {
        [BsonId]
        public ObjectId Id { get; set; } = ObjectId.NewObjectId();
        public string Uid { get; set; } = "";
        public DaltedorTaxRateGroup Group { get; set; } = new();
    }

    private DaltedorDatabase _database;

    public LiteDbTaxRateStore(DaltedorDatabase database)
    {
        _database = database;
    }

    private ILiteCollection<Entry> Groups =>
        _database.Db.GetCollection<Entry>("taxRateGroupsByUid");

    public void UpdateTaxRateGroups(IReadOnlyList<DaltedorTaxRateGroup> groups)
    {
        UpdateTaxRateGroups(groups, "__legacy__");
    }

    public void UpdateTaxRateGroups(IReadOnlyList<DaltedorTaxRateGroup> groups, string uid)
    {
        ArgumentNullException.ThrowIfNull(groups, nameof(groups));
        ArgumentException.ThrowIfNullOrWhiteSpace(uid);

        foreach (var group in groups)
        {
            // Every ValidFrom is relabelled as Local and converted to UTC, which mutates the
            // caller's group objects. A value already marked Utc is still shifted by the local
            // offset. Example: at a local offset of +01:00, 00:00 becomes 23:00 of the previous
            // day.
            group.ValidFrom = DateTime.SpecifyKind(group.ValidFrom, DateTimeKind.Local).ToUniversalTime();
        }

        // One transaction for the delete + bulk insert — a crash mid-write must not
        // leave the UID's tax rates empty or half-replaced.
        var db = _database.Db;
        // BeginTrans returns false when this thread already has a transaction open. In that case
        // the method neither commits nor rolls back, and leaves that to the outer transaction's
        // owner.
        var ownTrans = db.BeginTrans();
        try
        {
            Groups.DeleteMany(x => x.Uid == uid);

            // InsertBulk is skipped for an empty list, so passing no groups simply clears the UID.
            if (groups.Count > 0)
            {
                Groups.InsertBulk(groups.Select(g => new Entry { Uid = uid, Group = g }));
            }

            if (ownTrans) db.Commit();
        }
        catch
        {
            if (ownTrans) db.Rollback();
            throw;
        }
    }

    public DaltedorTaxRateGroup? GetActiveTaxRateGroup(DateTime date)
    {
        return GetActiveTaxRateGroup(date, "__legacy__");
    }

    /// <summary>
    /// The date is compared directly with the stored UTC ValidFrom values. Null is returned when
    /// the uid has no groups or every group starts after date. Example: with groups valid from day
    /// 10 and day 20, a date on day 15 returns the day-10 group.
    /// </summary>
    public DaltedorTaxRateGroup? GetActiveTaxRateGroup(DateTime date, string uid)
    {
        // Newest validFrom wins; highest GroupId breaks same-day ties.
        return GetAll(uid)
            .OrderByDescending(g => g.ValidFrom)
            .ThenByDescending(g => g.GroupId)
            .FirstOrDefault(g => g.ValidFrom <= date);
    }

    public IReadOnlyList<DaltedorTaxRateGroup> GetAll()
    {
        return GetAll("__legacy__");
    }

    public IReadOnlyList<DaltedorTaxRateGroup> GetAll(string uid)
    {
        if (!string.IsNullOrWhiteSpace(uid))
        {
            // A blank uid returns an empty list without querying the database.
            return [.. Groups.Find(x => x.Uid == uid).Select(x => x.Group)];
        }
        return [];
    }
}
