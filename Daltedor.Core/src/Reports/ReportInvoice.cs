/*
 * Describes one invoice as kept for reporting in a LiteDB store: its header fields, item, tax and
 * payment lines, and the journal output in text, JSON, QR and PDF form. The three child lists hold
 * plain objects embedded in the invoice, so they carry no ids of their own.
 */
using LiteDB;
using Daltedor.Core.Fiscalization;

namespace Daltedor.Core.Reports;

public sealed class ReportInvoice
{
    /// <summary>
    /// A fresh ObjectId is made for each new instance; a value read from the store replaces it.
    /// </summary>
    public ObjectId Id { get; set; } = ObjectId.NewObjectId();

    public string InvoiceNumber { get; set; } = string.Empty;

    public DateTime DateAndTime { get; set; }

    public DaltedorInvoiceType Type { get; set; }

    public DaltedorTransactionType Transaction { get; set; }

    public decimal Amount { get; set; }

    public string Uid { get; set; } = string.Empty;

    public string Source { get; set; } = "API";

    public string? ReferenceDocumentNumber { get; set; }

    public string? BuyerId { get; set; }

    public string? BuyerCostCenterId { get; set; }

    public List<ReportItem> Items { get; set; } = new();

    public List<ReportTaxItem> TaxItems { get; set; } = new();

    public List<ReportPayment> Payments { get; set; } = new();

    public string? JournalText { get; set; }

    public string? JournalModelJson { get; set; }

    public string? JournalQr { get; set; }

    /// <summary>
    /// Defaults to an empty array so a record without a PDF holds no null.
    /// </summary>
    public byte[] JournalPdf { get; set; } = Array.Empty<byte>();
}

public sealed class ReportItem
{
    public decimal Quantity { get; set; }

    public string Labels { get; set; } = string.Empty;

    public decimal UnitPrice { get; set; }

    public decimal Total { get; set; }

    public string? Gtin { get; set; }

    public string? Name { get; set; }
}

public sealed class ReportTaxItem
{
    public char Label { get; set; }

    public decimal Total { get; set; }

    public int CategoryType { get; set; }

    public string CategoryName { get; set; } = string.Empty;

    public decimal Rate { get; set; }

    public int CategoryOrderId { get; set; }
}

public sealed class ReportPayment
{
    public decimal Total { get; set; }

    public DaltedorPaymentType Type { get; set; }
}
