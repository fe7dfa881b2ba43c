/*
 * Stores issued invoices as ReportInvoice documents in one LiteDB collection indexed on
 * DateAndTime and Uid. It answers report reads over them: a time range with an optional Uid
 * filter, a lookup by invoice number, the most recent invoice number and a total count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LiteDB;
using Daltedor.Core.Reports;

namespace Daltedor.Core.Storage;

/// <summary>
/// Minimal invoice/z-report persistence backed by LiteDB.
/// </summary>
public sealed class LiteDbInvoiceRecordStore : IInvoiceRecordStore
{
    private DaltedorDatabase _database;
    private const string Collection = "invoices";

    public LiteDbInvoiceRecordStore(DaltedorDatabase database)
    {
        _database = database;
    }

    private ILiteCollection<ReportInvoice> Invoices
    {
        get
        {
            var col = _database.Db.GetCollection<ReportInvoice>(Collection);
            col.EnsureIndex(x => x.DateAndTime);
            col.EnsureIndex(x => x.Uid);
            return col;
        }
    }

    public void Save(ReportInvoice invoice)
    {
        ArgumentNullException.ThrowIfNull(invoice, nameof(invoice));
        Invoices.Insert(invoice);
    }

    public IReadOnlyList<ReportInvoice> Query(DateTime fromUtc, DateTime toUtc, string? uid = null)
    {
        // The date range is evaluated by the database and includes both ends, so an invoice
        // stamped exactly at toUtc is returned. The Uid filter runs in memory, and a null or empty
        // uid keeps every device.
        return [.. Invoices
            .Find(i => i.DateAndTime >= fromUtc && i.DateAndTime <= toUtc)
            .Where(i => string.IsNullOrEmpty(uid) || i.Uid == uid)];
    }

    public ReportInvoice? GetByNumber(string invoiceNumber)
    {
        // Returns null when no invoice carries that number.
        return Invoices.FindOne(i => i.InvoiceNumber == invoiceNumber);
    }

    public string GetLastInvoiceNumber(string? uid = null)
    {
        var query = Invoices.Query();
        if (!string.IsNullOrEmpty(uid))
        {
            query = query.Where(i => i.Uid == uid);
        }

        // The latest invoice is chosen by DateAndTime, not by number order. An empty store or an
        // unknown uid yields an empty string rather than null.
        var last = query.OrderByDescending(i => i.DateAndTime).FirstOrDefault();
        return last?.InvoiceNumber ?? string.Empty;
    }

    /// <summary>
    /// Counts invoices across all UIDs.
    /// </summary>
    public int Count() => Invoices.Count();
}
