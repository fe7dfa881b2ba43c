/*
 * Keeps at most one audit boundary per UID: the latest proof of audit request (payload, Sum and
 * Limit) plus the invoice numbers tied to it. Save flattens the proof into Entry fields, and Get
 * rebuilds a new ProofOfAuditRequest, so the objects handed back are never the ones that were
 * saved. SaveOutstandingProof swaps only the proof and keeps the stored invoice list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Daltedor.Core.Audit;

namespace Daltedor.Core.Storage;

/// <summary>
/// A locally kept proof of audit request together with its invoice numbers.
/// </summary>
public sealed record LocalAuditBoundary(
    ProofOfAuditRequest Proof,
    IReadOnlyList<string> InvoiceNumbers);

public sealed class LiteDbLocalAuditBoundaryStore : ILocalAuditBoundaryStore
{
    private sealed class Entry
    {
        /// <summary>
        /// Uid is the document id, so each Save replaces that UID's previous boundary entirely.
        /// </summary>
        [LiteDB.BsonId]
        public string Uid { get; set; } = string.Empty;

        public string PayloadBase64 { get; set; } = string.Empty;

        public ulong Sum { get; set; }

        public ulong Limit { get; set; }

        public List<string> InvoiceNumbers { get; set; } = new();
    }

    private const string CollectionName = "localAuditBoundary";

    private DaltedorDatabase _database;

    public LiteDbLocalAuditBoundaryStore(DaltedorDatabase database)
    {
        _database = database;
    }

    private LiteDB.ILiteCollection<Entry> Store =>
        _database.Db.GetCollection<Entry>(CollectionName);

    public void Save(string uid, LocalAuditBoundary boundary)
    {
        // Both boundary.Proof and boundary.InvoiceNumbers are dereferenced here and must be
        // non-null. ToList copies the numbers, so later changes to the caller's list do not reach
        // the stored document.
        Store.Upsert(new Entry
        {
            Uid = uid,
            PayloadBase64 = boundary.Proof.AuditRequestPayload,
            Sum = boundary.Proof.Sum,
            Limit = boundary.Proof.Limit,
            InvoiceNumbers = boundary.InvoiceNumbers.ToList(),
        });
    }

    public LocalAuditBoundary? Get(string uid)
    {
        var entry = Store.FindById(uid);
        // Only AuditRequestPayload, Sum and Limit are restored into the new proof object.
        return entry is null
            ? null
            : new LocalAuditBoundary(
                new ProofOfAuditRequest
                {
                    AuditRequestPayload = entry.PayloadBase64,
                    Sum = entry.Sum,
                    Limit = entry.Limit,
                },
                entry.InvoiceNumbers);
    }

    public void Clear(string uid)
    {
        // Deleting a UID that has no entry does nothing and does not throw.
        Store.Delete(uid);
    }

    public void SaveOutstandingProof(string uid, ProofOfAuditRequest proof)
    {
        // With no stored boundary, the proof is saved with an empty invoice list. Otherwise the
        // existing invoice numbers are kept and only Proof is swapped through the record's with
        // expression.
        var existing = Get(uid) ?? new LocalAuditBoundary(proof, Array.Empty<string>());
        Save(uid, existing with { Proof = proof });
    }
}
