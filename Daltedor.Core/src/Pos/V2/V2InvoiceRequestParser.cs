/*
 * Checks a loosely typed invoice request field by field and builds an internal invoice from it.
 * Parse calls one checker per field in a fixed order. Each checker reads its raw value through
 * Str, which turns a JSON element or plain object into text. It then writes accepted values onto
 * the result, or appends a field path and message to the shared error list. Every check runs even
 * after a failure, so one call reports all problems and always returns a result; callers must
 * check the error list before using it.
 */
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Serialization;
using Daltedor.Core.Fiscalization;
using Daltedor.Core.Reports;
using Daltedor.Core;

namespace Daltedor.Core.Pos.V2;

/// <summary>
/// Validates and converts InvoiceFiscalizationRequestStringV2 to a PosInvoiceRequest.
/// </summary>
public static class V2InvoiceRequestParser
{
    /// <summary>
    /// These messages are shared by every field check, and each check adds at most one of them per
    /// field, paired with that field's path.
    /// </summary>
    private const string InvalidValue  = "Field value is invalid.";
    private const string InvalidLength = "Field length is invalid.";
    private const string ListTooShort  = "List length is less than expected.";
    private const string Required      = "Field is required.";
    private const string OutOfRange    = "Field is out of range.";

    /// <summary>
    /// Parses <paramref name="request"/> into a <see cref="PosInvoiceRequest"/>.
    /// Appends all detected issues to <paramref name="errors"/>.
    /// </summary>
    public static PosInvoiceRequest Parse(
        InvoiceFiscalizationRequestStringV2 request,
        out List<V2ValidationError> errors
    )
    {
        ArgumentNullException.ThrowIfNull(request);
        // The error list is created fresh on each call, so callers always get a non-null list,
        // which is empty when every check passed.
        errors = [];
        var result = new PosInvoiceRequest();

        ParseDateAndTime(request, result, errors);
        // The invoice, transaction and payment types are required: a missing or unrecognised value
        // adds an error and yields null instead of a value.
        var invoiceType = ParseInvoiceType(request, errors);
        var transactionType = ParseTransactionType(request, errors);
        var paymentType = ParsePaymentType(request, errors);
        ParseCashier(request, result, errors);
        ParseBuyerId(request, result, errors);
        ParseBuyerCostCenterId(request, result, errors);
        ParseInvoiceNumber(request, result, errors);
        ParseReferentDocumentNumber(request, result, errors);
        ParseOptions(request, result, errors);
        ParseItems(request, result, errors);

        // The type values are assigned only after the other checks, and a failed type lands on the
        // result as null.
        result.InvoiceType = invoiceType;
        result.TransactionType = transactionType;

        // At most one payment is built; none is added when the payment type failed.
        result.Payment = [];
        if (paymentType.HasValue)
        {
            // The payment amount is the sum of the accepted items' totals, so totals 10.50 and
            // 4.50 give 15.00. Rejected items never reach Items, so they add nothing.
            var total = result.Items.Sum(i => i.TotalAmount ?? 0m);
            result.Payment.Add(new PosPayment { PaymentType = paymentType.Value, Amount = total });
        }

        return result;
    }

    // ── Field parsers ─────────────────────────────────────────────────────────

    private static void ParseDateAndTime(
        InvoiceFiscalizationRequestStringV2 r,
        PosInvoiceRequest o,
        List<V2ValidationError> e
    )
    {
        // A missing or empty issue time is not an error and leaves the time null. Any other text
        // must parse under invariant culture rules.
        var raw = Str(r.DateAndTimeOfIssue);
        if (string.IsNullOrEmpty(raw))
        {
            o.DateAndTimeOfIssue = null;
            return;
        }
        if (DateTime.TryParse(raw, CultureInfo.InvariantCulture, DateTimeStyles.None, out var dt))
        {
            o.DateAndTimeOfIssue = dt;
        }
        else
        {
            e.Add(new V2ValidationError("dateAndTimeOfIssue", InvalidValue));
        }
    }

    private static DaltedorInvoiceType? ParseInvoiceType(
        InvoiceFiscalizationRequestStringV2 r,
        List<V2ValidationError> e
    )
    {
        var raw = Str(r.InvoiceType);
        // Names match without regard to case. Enum.TryParse also accepts numeric text such as 0.
        if (!string.IsNullOrEmpty(raw) && Enum.TryParse<DaltedorInvoiceType>(raw, ignoreCase: true, out var it) && Enum.IsDefined(it))
        {
            return it;
        }
        e.Add(new V2ValidationError("invoiceType", InvalidValue));
        return null;
    }

    private static DaltedorTransactionType? ParseTransactionType(
        InvoiceFiscalizationRequestStringV2 r,
        List<V2ValidationError> e
    )
    {
        var raw = Str(r.TransactionType);
        if (!string.IsNullOrEmpty(raw) && Enum.TryParse<DaltedorTransactionType>(raw, ignoreCase: true, out var tt) && Enum.IsDefined(tt))
        {
            return tt;
        }
        e.Add(new V2ValidationError("transactionType", InvalidValue));
        return null;
    }

    private static DaltedorPaymentType? ParsePaymentType(
        InvoiceFiscalizationRequestStringV2 r,
        List<V2ValidationError> e
    )
    {
        var raw = Str(r.PaymentType);
        if (!string.IsNullOrEmpty(raw) && Enum.TryParse<DaltedorPaymentType>(raw, ignoreCase: true, out var pt) && Enum.IsDefined(pt))
        {
            return pt;
        }
        e.Add(new V2ValidationError("paymentType", InvalidValue));
        return null;
    }

    private static void ParseCashier(
        InvoiceFiscalizationRequestStringV2 r,
        PosInvoiceRequest o,
        List<V2ValidationError> e
    )
    {
        // An absent cashier leaves the result's existing value untouched. An empty string is
        // accepted and stored, and 51 or more characters are rejected.
        if (r.Cashier is null)
        {
            return;
        }
        var value = Str(r.Cashier) ?? string.Empty;
        if (value.Length > 50)
        {
            e.Add(new V2ValidationError("cashier", InvalidLength));
        }
        else
        {
            o.Cashier = value;
        }
    }

    /// <summary>
    /// BuyerId is preferred, and BD is read only when BuyerId yields null. So an empty BuyerId
    /// string wins over BD and leaves the buyer id null. Values over 20 characters are rejected.
    /// </summary>
    private static void ParseBuyerId(
        InvoiceFiscalizationRequestStringV2 r,
        PosInvoiceRequest o,
        List<V2ValidationError> e
    )
    {
        // Spec uses "BD"; our internal model names it BuyerId.
        var value = Str(r.BuyerId) ?? Str(r.Bd);
        if (string.IsNullOrEmpty(value))
        {
            o.BuyerId = null;
            return;
        }
        if (value.Length > 20)
        {
            e.Add(new V2ValidationError("buyerId", InvalidLength));
        }
        else
        {
            o.BuyerId = value;
        }
    }

    private static void ParseBuyerCostCenterId(
        InvoiceFiscalizationRequestStringV2 r,
        PosInvoiceRequest o,
        List<V2ValidationError> e
    )
    {
        // This follows the cashier rules: absent keeps the current value, empty is stored, and 16
        // or more characters fail.
        if (r.BuyerCostCenterId is null)
        {
            return;
        }
        var value = Str(r.BuyerCostCenterId) ?? string.Empty;
        if (value.Length > 15)
        {
            e.Add(new V2ValidationError("buyerCostCenterId", InvalidLength));
        }
        else
        {
            o.BuyerCostCenterId = value;
        }
    }

    private static void ParseInvoiceNumber(
        InvoiceFiscalizationRequestStringV2 r,
        PosInvoiceRequest o,
        List<V2ValidationError> e
    )
    {
        var value = Str(r.InvoiceNumber);
        // Empty and absent are both taken as no invoice number, and 61 or more characters fail.
        if (string.IsNullOrEmpty(value))
        {
            o.InvoiceNumber = null;
            return;
        }
        if (value.Length > 60)
        {
            e.Add(new V2ValidationError("invoiceNumber", InvalidLength));
        }
        else
        {
            o.InvoiceNumber = value;
        }
    }

    private static void ParseReferentDocumentNumber(
        InvoiceFiscalizationRequestStringV2 r,
        PosInvoiceRequest o,
        List<V2ValidationError> e
    )
    {
        var value = Str(r.ReferentDocumentNumber);
        // This follows the invoice number rules, with a 50-character limit.
        if (string.IsNullOrEmpty(value))
        {
            o.ReferentDocumentNumber = null;
            return;
        }
        if (value.Length > 50)
        {
            e.Add(new V2ValidationError("referentDocumentNumber", InvalidLength));
        }
        else
        {
            o.ReferentDocumentNumber = value;
        }
    }

    private static void ParseOptions(
        InvoiceFiscalizationRequestStringV2 r,
        PosInvoiceRequest o,
        List<V2ValidationError> e
    )
    {
        if (r.Options is null)
        {
            // Absent options are not an error and give an empty map.
            o.Options = [];
            return;
        }
        try
        {
            // The text must be a JSON object of string values, so {"a":"1"} passes and {"a":1}
            // reports InvalidValue. The text null also gives an empty map.
            o.Options = JsonSerializer.Deserialize<Dictionary<string, string>>(Str(r.Options) ?? "{}") ?? [];
        }
        catch (JsonException)
        {
            e.Add(new V2ValidationError("options", InvalidValue));
            o.Options = [];
        }
    }

    private static void ParseItems(
        InvoiceFiscalizationRequestStringV2 r,
        PosInvoiceRequest o,
        List<V2ValidationError> e
    )
    {
        // Items is reset first, so every early return leaves an empty list rather than stale data,
        // and the payment sum in Parse still works.
        o.Items = [];
        if (r.Items is null)
        {
            // Unlike options, a missing item list is an error.
            e.Add(new V2ValidationError("items", ListTooShort));
            return;
        }

        List<ItemStringV2>? rawItems;
        try
        {
            // The lowercase ItemStringV2 members line up with camelCase item keys, because default
            // serializer options compare names exactly.
            rawItems = JsonSerializer.Deserialize<List<ItemStringV2>>(Str(r.Items) ?? "[]");
        }
        catch (JsonException)
        {
            e.Add(new V2ValidationError("items", InvalidValue));
            return;
        }

        // An empty array or the text null counts as too short, the same as an absent list.
        if (rawItems is null or { Count: 0 })
        {
            e.Add(new V2ValidationError("items", ListTooShort));
            return;
        }

        for (var i = 0; i < rawItems.Count; i++)
        {
            // Each item is checked on its own, so one bad item does not stop the checks on later
            // ones.
            ParseItem(rawItems[i], i, o, e);
        }
    }

    private static void ParseItem(ItemStringV2 item, int index, PosInvoiceRequest o, List<V2ValidationError> e)
    {
        // This builds paths such as items[2].name from index 2 and the suffix ].name.
        string Field(string suffix) => $"items[{index}{suffix}";

        // gtin – optional, 8–14 chars
        string? gtin = null;
        var gtinRaw = Str(item.gtin);
        // An empty gtin is treated as absent. Otherwise 7 or 15 characters fail, while 8 through
        // 14 pass.
        if (gtinRaw is not null && gtinRaw.Length > 0)
        {
            if (gtinRaw.Length >= 8 && gtinRaw.Length <= 14)
            {
                gtin = gtinRaw;
            }
            else
            {
                e.Add(new V2ValidationError(Field("].gtin"), InvalidLength));
            }
        }

        // name – required, 1–2048 chars
        string? name = null;
        var nameRaw = Str(item.name) ?? string.Empty;
        // Absent and empty names both report Required.
        if (string.IsNullOrEmpty(nameRaw))
        {
            e.Add(new V2ValidationError(Field("].name"), Required));
        }
        else if (nameRaw.Length > 2048)
        {
            e.Add(new V2ValidationError(Field("].name"), InvalidLength));
        }
        else
        {
            name = nameRaw;
        }

        // quantity – required, range 0.001 up to (not including) 99999999999.9999
        decimal? quantity = null;
        if (item.quantity is null)
        {
            e.Add(new V2ValidationError(Field("].quantity"), Required));
        }
        else if (decimal.TryParse(Str(item.quantity), NumberStyles.Number, CultureInfo.InvariantCulture, out var qty))
        {
            // At the boundaries, 0.0009 is OutOfRange, 0.001 is kept and 99999999999.9999 itself
            // is rejected.
            if (qty is < 0.001m or >= 99_999_999_999.9999m)
            {
                e.Add(new V2ValidationError(Field("].quantity"), OutOfRange));
            }
            else
            {
                quantity = qty;
            }
        }
        else
        {
            e.Add(new V2ValidationError(Field("].quantity"), InvalidValue));
        }

        // unitPrice – optional, default 1; range -999999999999.99..999999999999.99
        decimal? unitPrice = null;
        if (item.unitPrice is null)
        {
            // A missing unit price becomes 1 without an error.
            unitPrice = 1m;
        }
        else if (decimal.TryParse(Str(item.unitPrice), NumberStyles.Number, CultureInfo.InvariantCulture, out var up))
        {
            // The lower bound is excluded and the upper one included: -999999999999.99 fails and
            // 999999999999.99 passes. Failures here report InvalidValue, not OutOfRange.
            if (up is <= -999_999_999_999.99m or > 999_999_999_999.99m)
            {
                e.Add(new V2ValidationError(Field("].unitPrice"), InvalidValue));
            }
            else
            {
                unitPrice = up;
            }
        }
        else
        {
            e.Add(new V2ValidationError(Field("].unitPrice"), InvalidValue));
        }

        // labels – required, non-empty char[] array
        List<char>? labels = null;
        // Labels must be JSON text for an array of one-character strings. It comes either as a
        // string element holding that text or as an array element whose raw text Str returns.
        var labelsRaw = Str(item.labels) ?? string.Empty;
        if (string.IsNullOrEmpty(labelsRaw))
        {
            e.Add(new V2ValidationError(Field("].labels"), InvalidValue));
        }
        else
        {
            try
            {
                var parsed = JsonSerializer.Deserialize<List<char>>(labelsRaw);
                // An empty array or the text null reports Required, while empty input reports
                // InvalidValue.
                if (parsed is null or { Count: 0 })
                {
                    e.Add(new V2ValidationError(Field("].labels"), Required));
                }
                else
                {
                    labels = parsed;
                }
            }
            catch (JsonException)
            {
                e.Add(new V2ValidationError(Field("].labels"), InvalidValue));
            }
        }

        // totalAmount – required, range -999999999999..99999999999
        decimal? totalAmount = null;
        if (item.totalAmount is null)
        {
            e.Add(new V2ValidationError(Field("].totalAmount"), Required));
        }
        else if (decimal.TryParse(Str(item.totalAmount), NumberStyles.Number, CultureInfo.InvariantCulture, out var ta))
        {
            // At the boundaries, -999999999999 itself fails and 99999999999 passes, and failures
            // report InvalidValue.
            if (ta is <= -999_999_999_999m or > 99_999_999_999m)
            {
                e.Add(new V2ValidationError(Field("].totalAmount"), InvalidValue));
            }
            else
            {
                totalAmount = ta;
            }
        }
        else
        {
            e.Add(new V2ValidationError(Field("].totalAmount"), InvalidValue));
        }

        // An item is kept only when every required field passed. A rejected gtin alone does not
        // drop the item, because gtin just stays null.
        if (name is not null && quantity.HasValue && unitPrice.HasValue && labels is not null && totalAmount.HasValue)
        {
            o.Items.Add(new PosItem
            {
                Gtin = gtin,
                Name = name,
                Quantity = quantity,
                UnitPrice = unitPrice,
                Labels = labels,
                TotalAmount = totalAmount,
            });
        }
    }

    /// <summary>Converts a nullable JsonElement / string wrapper to its string value, or null.</summary>
    private static string? Str(object? value) => value switch
    {
        null                                     => null,
        JsonElement { ValueKind: JsonValueKind.String } el => el.GetString(),
        JsonElement { ValueKind: JsonValueKind.Null or JsonValueKind.Undefined } => null,
        JsonElement el                           => el.GetRawText(),
        _                                        => value.ToString(),
    };
}

/// <summary>
/// Raw request DTO matching SEF v2 camelCase field names.
/// Uses object? properties so non-JSON clients (plain strings in tests) also work.
/// </summary>
public sealed class InvoiceFiscalizationRequestStringV2
{
    public object? DateAndTimeOfIssue { get; set; }
    public object? Cashier { get; set; }
    public object? BuyerId { get; set; }

    [JsonPropertyName("BD")]
    public object? Bd { get; set; }                       // spec alias for BuyerId
    public object? BuyerCostCenterId { get; set; }
    /// <summary>
    /// The invoice and transaction types bind only under the short JSON names IT and TT, not under
    /// their property names.
    /// </summary>
    [JsonPropertyName("IT")]
    public object? InvoiceType { get; set; }
    [JsonPropertyName("TT")]
    public object? TransactionType { get; set; }
    public object? PaymentType { get; set; }
    public object? InvoiceNumber { get; set; }
    public object? ReferentDocumentNumber { get; set; }
    public object? PAC { get; set; }                       // ignored – DALTEDOR computes own
    public object? Hash { get; set; }                       // ignored – DALTEDOR computes own
    public object? Options { get; set; }                   // nullable
    public object? Items { get; set; }                     // required
}

/// <summary>
/// The lowercase member names mirror the item keys. Like the request properties, each holds either
/// a JSON element or a plain value that Str reads as text.
/// </summary>
public sealed class ItemStringV2
{
    public object? gtin { get; set; }
    public object? name { get; set; }
    public object? quantity { get; set; }
    public object? unitPrice { get; set; }
    public object? labels { get; set; }
    public object? totalAmount { get; set; }
}

/// <summary>A single validation error with the offending field path.</summary>
public sealed record V2ValidationError(string Field, string Message);
