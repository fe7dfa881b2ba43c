/*
 * Stores each FiscalizationResultV2 under its invoice number in an idempotency_v2 collection of
 * its own. A later lookup for the same number returns the stored result, and blank numbers are
 * neither saved nor looked up.
 */
using System;
using LiteDB;
using Daltedor.Core.Fiscalization.V2;
using Daltedor.Core.Pos;

namespace Daltedor.Core.Storage;

/// <summary>
/// <see cref="IV2InvoiceRecoveryStore"/> backed by LiteDB. Kept separate from the POS
/// <c>idempotency</c> collection.
/// </summary>
public sealed class LiteDbV2InvoiceRecoveryStore : IV2InvoiceRecoveryStore
{
    private const string CollectionName = "idempotency_v2";

    private readonly DaltedorDatabase _database;

    public LiteDbV2InvoiceRecoveryStore(DaltedorDatabase database)
    {
        _database = database;
    }

    private ILiteCollection<Entry> Store =>
        _database.Db.GetCollection<Entry>(CollectionName);

    public void Save(string invoiceNumber, FiscalizationResultV2 result)
    {
        if (string.IsNullOrWhiteSpace(invoiceNumber))
        {
            return;
        }

        // Upsert uses the invoice number as _id, so a later save for the same number overwrites
        // both the result and CreatedUtc.
        Store.Upsert(new Entry
        {
            InvoiceNumber = invoiceNumber,
            Result = result,
            CreatedUtc = DateTime.UtcNow,
        });
    }

    public FiscalizationResultV2? Get(string invoiceNumber)
    {
        if (string.IsNullOrWhiteSpace(invoiceNumber))
        {
            return null;
        }

        // Returns null when nothing has been stored for this number.
        return Store.FindById(invoiceNumber)?.Result;
    }

    private sealed class Entry
    {
        [BsonId]
        public string InvoiceNumber { get; set; } = string.Empty;

        public FiscalizationResultV2 Result { get; set; } = new();

        /// <summary>
        /// CreatedUtc is written on every save but never read in this class.
        /// </summary>
        public DateTime CreatedUtc { get; set; }
    }
}
