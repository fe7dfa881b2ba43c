/*
 * Persists the command ids that still await acknowledgement, together with whether each command
 * succeeded, keyed by command id. A caller enqueues an outcome, later reads all pending pairs, and
 * removes each one once it has been acknowledged.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Daltedor.Core.Storage;

/// <summary>
/// LiteDB-backed <see cref="IPendingAckStore"/>. The command ID is the document `_id`,
/// so enqueueing the same command again overwrites the earlier entry.
/// </summary>
public sealed class LiteDbPendingAckStore : IPendingAckStore
{
    private const string CollectionName = "pendingCommandAcks";

    private readonly DaltedorDatabase _database;

    public LiteDbPendingAckStore(DaltedorDatabase database)
    {
        _database = database;
    }

    private LiteDB.ILiteCollection<Entry> Store =>
        _database.Db.GetCollection<Entry>(CollectionName);

    public void Enqueue(Guid commandId, bool success)
    {
        Store.Upsert(new Entry { CommandId = commandId, Success = success });
    }

    public IReadOnlyList<(Guid CommandId, bool Success)> GetAll()
    {
        // Returns a snapshot list, so entries enqueued after this call are not in it.
        return Store.FindAll().Select(e => (e.CommandId, e.Success)).ToList();
    }

    public void Remove(Guid commandId)
    {
        // Removing an id that is not stored does nothing.
        Store.Delete(commandId);
    }

    private sealed class Entry
    {
        [LiteDB.BsonId]
        public Guid CommandId { get; set; }
        public bool Success { get; set; }
    }
}
