/*
 * Counts failed PIN attempts per UID and reports elevation as required once the count reaches the
 * configured Pin.LockoutThreshold. A success deletes the counter, so counting restarts from zero.
 */
using LiteDB;
using Microsoft.Extensions.Options;
using Daltedor.Configuration;

namespace Daltedor.Core.Storage;

public sealed class LiteDbPinLockoutStore : IPinLockoutStore
{
    private DaltedorDatabase _database;
    private IOptions<DaltedorOptions> _options;
    private const string CollectionName = "pinLockout";

    public LiteDbPinLockoutStore(DaltedorDatabase database, IOptions<DaltedorOptions> options)
    {
        _database = database;
        _options = options;
    }

    private ILiteCollection<Entry> Store =>
        _database.Db.GetCollection<Entry>(CollectionName);

    private int Threshold => _options.Value.Pin.LockoutThreshold;

    public int GetFailureCount(string uid)
    {
        var entry = Store.FindById(uid);
        return entry?.FailureCount ?? 0;
    }

    public bool RequiresElevation(string uid)
    {
        // Example: with a threshold of 3, the first two failures give false and the third gives
        // true. A threshold of zero or less makes every UID require elevation, even one with no
        // failures.
        return GetFailureCount(uid) >= Threshold;
    }

    public int RecordFailure(string uid)
    {
        int count = GetFailureCount(uid) + 1;
        // The first failure for a UID stores 1, because GetFailureCount returns 0 when no document
        // exists.
        Store.Upsert(new Entry { Uid = uid, FailureCount = count });
        return count;
    }

    public void RecordSuccess(string uid)
    {
        var entry = Store.FindById(uid);
        if (entry is not null)
        {
            // The document is removed rather than set to zero, and GetFailureCount then falls back
            // to 0 through its null branch.
            Store.Delete(uid);
        }
    }

    private sealed class Entry
    {
        [BsonId]
        public string Uid { get; set; } = string.Empty;
        public int FailureCount { get; set; }
    }
}
