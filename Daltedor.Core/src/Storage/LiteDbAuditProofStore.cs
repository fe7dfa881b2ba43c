/*
 * Keeps at most one pending audit proof per UID in LiteDB and uses the UID as the document id.
 * Save therefore replaces any earlier proof, Get returns null when none is stored, and Clear
 * removes it.
 */
using LiteDB;
using Daltedor.Core.Audit;

namespace Daltedor.Core.Storage;

/// <summary>
/// One row per seller, keyed by UID, so that one POS serving several sellers does not hand one
/// seller's proof to another.
/// </summary>
public sealed class LiteDbAuditProofStore : IAuditProofStore
{
    private readonly DaltedorDatabase _db;

    public LiteDbAuditProofStore(DaltedorDatabase database) => _db = database;

    private ILiteCollection<Entry> Store => _db.Db.GetCollection<Entry>("pendingAuditProofs");

    public ProofOfAuditRequest? Get(string uid)
    {
        var entry = Store.FindById(uid);
        return entry is null
            ? null
            : new ProofOfAuditRequest
            {
                AuditRequestPayload = entry.Payload,
                Sum = entry.Sum,
                Limit = entry.Limit,
            };
    }

    public void Save(string uid, ProofOfAuditRequest proof)
    {
        Store.Upsert(new Entry
        {
            Uid = uid,
            Payload = proof.AuditRequestPayload,
            Sum = proof.Sum,
            Limit = proof.Limit,
        });
    }

    /// <summary>
    /// Deleting a UID that has no stored proof changes nothing.
    /// </summary>
    public void Clear(string uid) => Store.Delete(uid);

    private sealed class Entry
    {
        [BsonId]
        public string Uid { get; set; } = "";
        public string Payload { get; set; } = "";
        /// <summary>
        /// Sum and Limit are copied unchanged between the proof request and the document.
        /// </summary>
        public ulong Sum { get; set; }
        public ulong Limit { get; set; }
    }
}
