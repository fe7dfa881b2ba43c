/*
 * Keeps one forward-only UTC timestamp in a single LiteDB document per installation. Read returns
 * null until Advance has stored positive ticks, and Advance only ever raises the stored value.
 */
using System;
using LiteDB;

namespace Daltedor.Core.Storage;

/// <summary>
/// <see cref="IClockWatermarkStore"/> over a single LiteDB document.
/// </summary>
public sealed class LiteDbClockWatermarkStore : IClockWatermarkStore
{
    private const string CollectionName = "clockWatermarkV2";

    // A single well-known id — there is exactly one watermark per installation.
    private const string DocId = "singleton";

    private readonly DaltedorDatabase _database;

    public LiteDbClockWatermarkStore(DaltedorDatabase database)
    {
        _database = database;
    }

    private ILiteCollection<Entry> Store => _database.Db.GetCollection<Entry>(CollectionName);

    public DateTime? Read()
    {
        var entry = Store.FindById(DocId);
        if (entry is null || entry.UtcTicks <= 0)
        {
            // No document, or one whose ticks are absent/nonsense: treat as "no watermark
            // recorded" (first use), never as a usable or falsified reading.
            return null;
        }
        // Ticks are stored already converted to UTC, so the Kind is set back to Utc when they are
        // read.
        return new DateTime(entry.UtcTicks, DateTimeKind.Utc);
    }

    public void Advance(DateTime utc)
    {
        // Conditional write: only move the stored watermark forward.
        long ticks = utc.ToUniversalTime().Ticks;
        if (Store.FindById(DocId) is null)
        {
            try
            {
                Store.Insert(new Entry { Id = DocId, UtcTicks = ticks });
                return;
            }
            catch (LiteException ex) when (ex.ErrorCode == LiteException.INDEX_DUPLICATE_KEY)
            {
                // Another writer created the document first; fall through to the conditional update.
            }
        }
        // The input goes through ToUniversalTime, so a Local or Unspecified value is treated as
        // local time first. Example: with stored ticks of 1000, an incoming 900 or 1000 returns
        // without writing, while 1100 replaces the stored value.
        Store.UpdateMany(x => new Entry { Id = x.Id, UtcTicks = ticks }, x => x.Id == DocId && x.UtcTicks < ticks);
    }

    private sealed class Entry
    {
        [BsonId]
        public string Id { get; set; } = DocId;

        public long UtcTicks { get; set; }
    }
}
