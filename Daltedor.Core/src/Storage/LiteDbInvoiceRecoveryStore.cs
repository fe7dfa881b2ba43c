/*
 * Remembers the InvoiceResultDto returned for each POS request id in the idempotency collection,
 * so a repeated request id can be answered from the stored result.
 */
using System;
using LiteDB;
using Daltedor.Core.Pos;

namespace Daltedor.Core.Storage;

public sealed class LiteDbInvoiceRecoveryStore : IInvoiceRecoveryStore
{
    private DaltedorDatabase _database;
    private const string CollectionName = "idempotency";

    public LiteDbInvoiceRecoveryStore(DaltedorDatabase database)
    {
        _database = database;
    }

    private ILiteCollection<Entry> Store =>
        _database.Db.GetCollection<Entry>(CollectionName);

    public void Save(string requestId, InvoiceResultDto result)
    {
        // Blank ids are silently not stored, which matches Get returning null for them.
        if (string.IsNullOrWhiteSpace(requestId)) return;

        // Upsert is keyed by RequestId, so saving the same id again replaces the earlier result
        // and its CreatedUtc.
        Store.Upsert(new Entry
        {
            RequestId = requestId,
            Result = result,
            CreatedUtc = DateTime.UtcNow,
        });
    }

    public InvoiceResultDto? Get(string requestId)
    {
        if (string.IsNullOrWhiteSpace(requestId)) return null;
        return Store.FindById(requestId)?.Result;
    }

    private sealed class Entry
    {
        [BsonId]
        public string RequestId { get; set; } = string.Empty;
        public InvoiceResultDto Result { get; set; } = null!;
        /// <summary>
        /// CreatedUtc is written on every save but never read in this class.
        /// </summary>
        public DateTime CreatedUtc { get; set; }
    }
}
