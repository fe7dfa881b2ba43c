/*
 * Stores audit events in a LiteDB collection, stamping each with the current system UTC time and
 * trimming that UID's history right after every insert, so each UID keeps at most 20 entries.
 * Reads return the newest entries first.
 */
using LiteDB;

namespace Daltedor.Core.Storage;

/// <summary>
/// Kept bounded per seller: only the most recent entries for each UID are retained.
/// </summary>
public sealed class LiteDbAuditEventLogStore : IAuditEventLogStore
{
    private readonly DaltedorDatabase _db;
    private const int MaxPerUid = 20;

    public LiteDbAuditEventLogStore(DaltedorDatabase database) => _db = database;

    private ILiteCollection<Entry> Store => _db.Db.GetCollection<Entry>("auditEvents");

    public void Record(string? uid, AuditEventKind kind, string message)
    {
        var store = Store;
        // The timestamp comes from DateTime.UtcNow, not from the DALTEDOR clock.
        store.Insert(new Entry
        {
            Uid = uid,
            TimestampUtcTicks = DateTime.UtcNow.Ticks,
            Kind = kind.ToString(),
            Message = message,
        });

        // Trim to the most recent per seller.
        var stale = store.Find(Query.EQ(nameof(Entry.Uid), uid))
            .OrderByDescending(e => e.TimestampUtcTicks)
            .Skip(MaxPerUid)
            .Select(e => e.Id)
            .ToList();

        // Example: after the 21st insert for a UID, ordering newest first and skipping 20 leaves
        // only the oldest entry, which is deleted.
        foreach (var id in stale)
        {
            store.Delete(id);
        }
    }

    public IReadOnlyList<AuditEvent> GetRecent(string? uid, int count = 10)
    {
        // The Kind text is parsed back into the enum, so a stored name that no longer matches a
        // member makes this call throw.
        return Store.Find(Query.EQ(nameof(Entry.Uid), uid))
            .OrderByDescending(e => e.TimestampUtcTicks)
            .Take(count)
            .Select(e => new AuditEvent(
                new DateTime(e.TimestampUtcTicks, DateTimeKind.Utc),
                e.Uid,
                Enum.Parse<AuditEventKind>(e.Kind),
                e.Message))
            .ToList();
    }

    private sealed class Entry
    {
        [BsonId]
        public ObjectId Id { get; set; } = ObjectId.NewObjectId();
        public string? Uid { get; set; } = "";
        public long TimestampUtcTicks { get; set; }
        // Stored as text rather than as an integer.
        public string Kind { get; set; } = "";
        public string Message { get; set; } = "";
    }
}
