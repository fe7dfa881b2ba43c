/*
 * Declares the exceptions and result shapes for POS invoicing: a validation failure that carries
 * the full error list, a not-provisioned condition, a pending sign recovery, the signed result
 * with its journal as text and PDF, and an unsigned preview split into per-label tax lines.
 */
using Daltedor.Core.Fiscalization;
using Daltedor.Core.Fiscalization.V2;

namespace Daltedor.Core.Pos;

/// <summary>Raised when an invoice request fails validation.</summary>
public sealed class InvoiceValidationException(IReadOnlyList<ValidationError> errors)
    : Exception("The invoice request is invalid.")
{
    public IReadOnlyList<ValidationError> Errors { get; } = errors;
}

public sealed class DaltedorNotProvisionedException(string message) : Exception(message);

public sealed class SignRecoveryPendingException(string message) : Exception(message);

public sealed record PosInvoiceResult(
    InvoiceReceipt Receipt,
    FiscalizationResultV2 V2Result,
    string JournalText,
    byte[] JournalPdf);

/// <summary>Item totals and net/tax split of an invoice before it is signed.</summary>
public sealed record InvoicePreview(
    decimal Total,
    decimal TaxAmount,
    decimal TotalBeforeTax,
    IReadOnlyList<PreviewTaxLine> TaxLines);

public sealed record PreviewTaxLine(
    string Label,
    string CategoryName,
    decimal Rate,
    int CategoryType,
    decimal Amount);
