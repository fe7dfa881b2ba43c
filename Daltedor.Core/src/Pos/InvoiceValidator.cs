/*
 * Checks a POS invoice request field by field and collects every failure as a ValidationError
 * keyed by a JSON-style path, so the caller sees all problems at once rather than only the first.
 * Validate runs the independent field checks in a fixed order, then the item checks. The label,
 * amount and price checks run only when no item is null, because they read each item's properties.
 * An optional tax rate group narrows the accepted labels to those its rates define. The
 * reference-number format check is public so other code can reuse it.
 */
using System.Text.RegularExpressions;
using Daltedor.Core.Fiscalization;
using Daltedor.Core.Reports;

namespace Daltedor.Core.Pos;

public static partial class InvoiceValidator
{
    /// <summary>
    /// Exceeding this limit adds one ListLengthExceeded error on "items", but the per-item checks
    /// still run over all items.
    /// </summary>
    private const int MaxItems = 2000;

    /// <summary>
    /// Validates an invoice request against every rule the request DTO declares, before a document is computed
    /// and signed.
    /// </summary>
    public static List<ValidationError> Validate(PosInvoiceRequest request, DaltedorTaxRateGroup? taxGroup = null)
    {
        ArgumentNullException.ThrowIfNull(request);
        var errors = new List<ValidationError>();

        InvoiceType(request, errors);
        TransactionType(request, errors);
        PaymentType(request, errors);
        Cashier(request, errors);
        ReferentDocumentNumber(request, errors);
        ReferentDocumentDt(request, errors);
        InvoiceNumber(request, errors);
        BuyerId(request, errors);
        BuyerCostCenterId(request, errors);
        Options(request, errors);
        RequestId(request, errors);

        ItemsCount(request, errors);
        // Label, total and price checks dereference every item, so they are skipped entirely when
        // any entry is null; the null entries themselves are already reported.
        if (ItemsNotNull(request, errors))
        {
            ItemLabels(request, taxGroup, errors);
            TotalAmount(request, errors);
            UnitPrice(request, errors);
        }

        // An empty list means every check passed.
        return errors;
    }

    private static void ItemsCount(PosInvoiceRequest r, List<ValidationError> e)
    {
        if (r.Items.Count > MaxItems)
        {
            e.Add(new ValidationError("items", ValidationCode.ListLengthExceeded));
        }
    }

    private static void InvoiceType(PosInvoiceRequest r, List<ValidationError> e)
    {
        // Both a missing value and a number outside the declared enum members (Enum.IsDefined is
        // false) map to FieldValueInvalid.
        if (r.InvoiceType == null || !Enum.IsDefined(r.InvoiceType.Value))
        {
            e.Add(new ValidationError("invoiceType", ValidationCode.FieldValueInvalid));
        }
    }

    private static void TransactionType(PosInvoiceRequest r, List<ValidationError> e)
    {
        if (r.TransactionType == null || !Enum.IsDefined(r.TransactionType.Value))
        {
            e.Add(new ValidationError("transactionType", ValidationCode.FieldValueInvalid));
        }
    }

    private static void PaymentType(PosInvoiceRequest r, List<ValidationError> e)
    {
        // A missing payment list is FieldRequired and an empty one FieldValueInvalid. In the loop
        // below, when Payment is null the lifted comparison `i < null` is false, so no entries are
        // checked.
        if (r.Payment == null)
        {
            e.Add(new ValidationError("payment", ValidationCode.FieldRequired));
        }
        else if (r.Payment.Count <= 0)
        {
            e.Add(new ValidationError("payment", ValidationCode.FieldValueInvalid));
        }

        for (var i = 0; i < r.Payment?.Count; i++)
        {
            if (!Enum.IsDefined(r.Payment[i].PaymentType))
            {
                e.Add(new ValidationError($"payment[{i}].paymentType", ValidationCode.FieldValueInvalid));
            }
        }
    }

    private static void ReferentDocumentNumber(PosInvoiceRequest r, List<ValidationError> e)
    {
        // Refunds and copies must name the document they refer to. For other invoices the number
        // is optional, but when present it must match IsReferenceNumberValid.
        var referentRequired = r.TransactionType == DaltedorTransactionType.Refund || r.InvoiceType == DaltedorInvoiceType.Copy;
        if (referentRequired && string.IsNullOrWhiteSpace(r.ReferentDocumentNumber))
        {
            e.Add(new ValidationError("referentDocumentNumber", ValidationCode.FieldRequired));
        }
        else if (!string.IsNullOrWhiteSpace(r.ReferentDocumentNumber)
            && !IsReferenceNumberValid(r.ReferentDocumentNumber!))
        {
            e.Add(new ValidationError("referentDocumentNumber", ValidationCode.InvalidDataFormat));
        }
    }

    private static void ReferentDocumentDt(PosInvoiceRequest r, List<ValidationError> e)
    {
        // A referent date given without a referent number is reported against the number field,
        // not the date.
        if (string.IsNullOrWhiteSpace(r.ReferentDocumentNumber) && r.ReferentDocumentDT != null)
        {
            e.Add(new ValidationError("referentDocumentNumber", ValidationCode.FieldRequired));
        }
    }

    private static void Cashier(PosInvoiceRequest r, List<ValidationError> e)
    {
        // A null cashier passes, because `?.Length > 50` evaluates to false for null.
        if (r.Cashier?.Length > 50)
        {
            e.Add(new ValidationError("cashier", ValidationCode.FieldLengthInvalid));
        }
    }

    private static void InvoiceNumber(PosInvoiceRequest r, List<ValidationError> e)
    {
        // Only the exact empty string fails. Null, meaning the field was omitted, is allowed.
        if (r.InvoiceNumber == "")
        {
            e.Add(new ValidationError("invoiceNumber", ValidationCode.FieldValueInvalid));
        }
    }

    private static void BuyerId(PosInvoiceRequest r, List<ValidationError> e)
    {
        if (r.BuyerId == "")
        {
            e.Add(new ValidationError("buyerId", ValidationCode.FieldValueInvalid));
        }
    }

    private static void BuyerCostCenterId(PosInvoiceRequest r, List<ValidationError> e)
    {
        // Buyer and cost center go together. An empty cost center next to a buyer is reported on
        // buyerCostCenterId, and a cost center without a buyer is reported on buyerId.
        if (r.BuyerCostCenterId == "" && !string.IsNullOrWhiteSpace(r.BuyerId))
        {
            e.Add(new ValidationError("buyerCostCenterId", ValidationCode.FieldRequired));
        }

        if (!string.IsNullOrWhiteSpace(r.BuyerCostCenterId) && string.IsNullOrWhiteSpace(r.BuyerId))
        {
            e.Add(new ValidationError("buyerId", ValidationCode.FieldRequired));
        }
    }

    private static void Options(PosInvoiceRequest r, List<ValidationError> e)
    {
        if (r.Options == null)
        {
            return;
        }

        foreach (var (key, value) in r.Options)
        {
            // Only keys listed in InvoiceOptions.Allowed are checked, and their values must be
            // exactly "0" or "1". Unknown keys pass without error.
            if (InvoiceOptions.Allowed.Contains(key) && value is not ("0" or "1"))
            {
                e.Add(new ValidationError("options." + key, ValidationCode.FieldValueInvalid));
            }
        }
    }

    private static void RequestId(PosInvoiceRequest r, List<ValidationError> e)
    {
        // Blank ids are allowed; a non-blank id may hold at most 32 characters.
        if (!string.IsNullOrWhiteSpace(r.RequestId) && r.RequestId.Length > 32)
        {
            e.Add(new ValidationError("requestId", ValidationCode.FieldLengthExceeded));
        }
    }

    private static bool ItemsNotNull(PosInvoiceRequest r, List<ValidationError> e)
    {
        var result = true;
        for (var i = 0; i < r.Items.Count; i++)
        {
            if (r.Items[i] == null)
            {
                e.Add(new ValidationError($"items[{i}]", ValidationCode.FieldValueInvalid));
                result = false;
            }
        }

        return result;
    }

    private static void ItemLabels(PosInvoiceRequest r, DaltedorTaxRateGroup? taxGroup, List<ValidationError> e)
    {
        // With a tax group the labels are validated against the real rate labels; without one only the shape
        // rules apply.
        var validLabel = taxGroup == null
            ? null
            : new HashSet<char>(taxGroup.TaxCategories.SelectMany(c => c.TaxRates).Select(rate => rate.Label));

        for (var i = 0; i < r.Items.Count; i++)
        {
            // Labels are single characters, compared directly against the characters in
            // validLabel.
            var labels = r.Items[i].NormalizedLabels;
            if (labels.Count == 0)
            {
                e.Add(new ValidationError($"items[{i}].labels", ValidationCode.FieldRequired));
                continue;
            }

            // A repeated label, for example A and A, gives a distinct count of 1 against 2 and
            // adds one FieldValueInvalid per item.
            if (labels.Distinct().Count() != labels.Count)
            {
                e.Add(new ValidationError($"items[{i}].labels", ValidationCode.FieldValueInvalid));
            }

            if (validLabel == null)
            {
                continue;
            }

            for (var l = 0; l < labels.Count; l++)
            {
                if (!validLabel.Contains(labels[l]))
                {
                    e.Add(new ValidationError($"items[{i}].labels[{l}]", ValidationCode.InvalidTaxLabels));
                }
            }
        }
    }

    private static void TotalAmount(PosInvoiceRequest r, List<ValidationError> e)
    {
        // Totals are all-or-nothing across items. If no item has one, every item is reported as
        // FieldRequired. Once any item has a total, items without one are accepted and only the
        // present values are range-checked. For example, totals [null, null] give two errors,
        // while [10.5, null] give none.
        var priced = r.Items.Any(i => i.TotalAmount != null);
        for (var i = 0; i < r.Items.Count; i++)
        {
            var item = r.Items[i];
            if (!priced)
            {
                if (item.TotalAmount == null)
                {
                    e.Add(new ValidationError($"items[{i}].totalAmount", ValidationCode.FieldRequired));
                }

                continue;
            }

            // Out of range means negative or more than two stored decimal places. Scale reads the
            // representation, so 1.005m (scale 3) fails, and so does 1.500m, even though it equals
            // 1.5.
            if (item.TotalAmount is {} total && (Scale(total) > 2 || total < 0))
            {
                e.Add(new ValidationError($"items[{i}].totalAmount", ValidationCode.FieldOutOfRange));
            }
        }
    }

    private static void UnitPrice(PosInvoiceRequest r, List<ValidationError> e)
    {
        // Same all-or-nothing rule as TotalAmount, applied to unit prices independently, so one
        // field can be present on every item while the other is absent on every item.
        var priced = r.Items.Any(i => i.UnitPrice != null);
        for (var i = 0; i < r.Items.Count; i++)
        {
            var item = r.Items[i];
            if (!priced)
            {
                if (item.UnitPrice == null)
                {
                    e.Add(new ValidationError($"items[{i}].unitPrice", ValidationCode.FieldRequired));
                }

                continue;
            }

            if (item.UnitPrice is {} unit && (Scale(unit) > 2 || unit < 0))
            {
                e.Add(new ValidationError($"items[{i}].unitPrice", ValidationCode.FieldOutOfRange));
            }
        }
    }

    /// <summary>
    /// Element 3 of decimal.GetBits holds the flags, and bits 16–23 of it hold the scale (the count
    /// of decimal digits). For example, 12.345m gives 3.
    /// </summary>
    private static int Scale(decimal value) => (decimal.GetBits(value)[3] >> 16) & 0xff;

    /// <summary>
    /// Accepts one or two groups of eight ASCII letters or digits, each followed by a hyphen, then
    /// a counter that starts with a non-zero digit and has at most 99 digits. For example,
    /// "AB12CD34-7" matches and "AB12CD34-07" does not.
    /// </summary>
    public static bool IsReferenceNumberValid(string value)
    {
        return OneGroupReferenceNumberRegex().IsMatch(value) || TwoGroupReferenceNumberRegex().IsMatch(value);
    }

    [GeneratedRegex("^[a-zA-Z0-9]{8}-[1-9][0-9]{0,98}$")]
    private static partial Regex OneGroupReferenceNumberRegex();
    [GeneratedRegex("^[a-zA-Z0-9]{8}-[a-zA-Z0-9]{8}-[1-9][0-9]{0,98}$")]
    private static partial Regex TwoGroupReferenceNumberRegex();
}
