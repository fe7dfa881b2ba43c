/*
 * Validates a point-of-sale invoice request one field at a time and copies each accepted value
 * into a PosInvoiceRequest. Every failing field adds a coded ValidationError, and parsing always
 * continues, so one call reports every problem at once. Raw values arrive as JsonElement or as
 * already-typed objects. Str, AsList, AsDictionary and ParseLabels turn either form into strings,
 * lists and dictionaries. Payments and items go into the result only when all their required parts
 * parse, so a partly invalid request still yields a partly filled invoice.
 */
using System.Globalization;
using System.Text.Json;
using Daltedor.Core.Fiscalization;
using Daltedor.Core.Reports;

namespace Daltedor.Core.Pos;

/// <summary>
/// Wire shape of the invoice request: every field is the raw JSON value as
/// <c>object</c>, so both strings and JSON values are accepted.
/// </summary>
public sealed class InvoiceRequestStringV3
{
    /// <summary>
    /// When System.Text.Json deserializes an object-typed property, any non-null JSON value arrives
    /// as a JsonElement, and that is the case the helper methods below unwrap.
    /// </summary>
    public object? DateAndTimeOfIssue { get; set; }
    public object? Cashier { get; set; }
    public object? BuyerId { get; set; }
    public object? BuyerCostCenterId { get; set; }
    public object? InvoiceType { get; set; }
    public object? TransactionType { get; set; }
    public object? Payment { get; set; }
    public object? InvoiceNumber { get; set; }
    public object? ReferentDocumentNumber { get; set; }
    public object? ReferentDocumentDT { get; set; }
    public object? Options { get; set; }
    public object? Items { get; set; }
    public object? InvoiceAdditionalFields { get; set; }
}

/// <summary>
/// One entry of the payment array, created by AsList through deserialization with the Web options.
/// </summary>
public sealed class PaymentStringV3
{
    public object? Amount { get; set; }
    public object? PaymentType { get; set; }
    public object? PaymentAdditionalFields { get; set; }
}

/// <summary>
/// Properties are lower-case, but the Web options match names without regard to case, so "GTIN" or
/// "Name" bind here as well.
/// </summary>
public sealed class ItemStringV3
{
    public object? gtin { get; set; }
    public object? name { get; set; }
    public object? quantity { get; set; }
    public object? unitPrice { get; set; }
    public object? labels { get; set; }
    public object? totalAmount { get; set; }
    public object? itemAdditionalFields { get; set; }
}

/// <summary>
/// Wire-shape parser: Request_V3 → <see cref="PosInvoiceRequest"/>, with the
/// field limits enforced here.
/// </summary>
public static class InvoiceRequestParserV3
{
    /// <summary>
    /// Web defaults also match property names without regard to case on deserialization, so
    /// "amount" and "Amount" both fill PaymentStringV3.Amount.
    /// </summary>
    private static readonly JsonSerializerOptions Web =
        new(JsonSerializerDefaults.Web); // camelCase

    /// <summary>
    /// The returned invoice holds only values that passed their checks, so it is complete only when
    /// errors is empty; errors is a new list on every call.
    /// </summary>
    public static PosInvoiceRequest Parse(InvoiceRequestStringV3 r,
        out List<ValidationError> errors)
    {
        errors = new List<ValidationError>();
        var inv = new PosInvoiceRequest();

        // Optional: a missing or empty value leaves the default. Parsing uses the current culture
        // here, while referentDocumentDT below uses the invariant culture.
        string? dtIssue = Str(r.DateAndTimeOfIssue);
        if (!string.IsNullOrEmpty(dtIssue))
        {
            if (DateTime.TryParse(dtIssue, out var dt)) inv.DateAndTimeOfIssue = dt;
            else errors.Add(new ValidationError(
                "dateAndTimeOfIssue", ValidationCode.FieldValueInvalid));
        }

        // Enum.TryParse with ignoreCase accepts any casing of a member name, and it also accepts a
        // numeric string.
        string? invoiceType = Str(r.InvoiceType);
        if (string.IsNullOrEmpty(invoiceType))
            errors.Add(new ValidationError("invoiceType",
                ValidationCode.FieldValueInvalid));
        else if (Enum.TryParse<DaltedorInvoiceType>(invoiceType, true, out var it)
                 && Enum.IsDefined(it))
            inv.InvoiceType = it;
        else errors.Add(new ValidationError(
            "invoiceType", ValidationCode.FieldValueInvalid));

        string? txType = Str(r.TransactionType);
        if (string.IsNullOrEmpty(txType))
            errors.Add(new ValidationError("transactionType",
                ValidationCode.FieldValueInvalid));
        else if (Enum.TryParse<DaltedorTransactionType>(txType, true, out var tt)
                 && Enum.IsDefined(tt))
            inv.TransactionType = tt;
        else errors.Add(new ValidationError(
            "transactionType", ValidationCode.FieldValueInvalid));

        // Payment is always a non-null list, even when the request is rejected.
        inv.Payment = new List<PosPayment>();
        if (r.Payment == null)
            errors.Add(new ValidationError("payment",
                ValidationCode.FieldValueInvalid));
        else
        {
            // A value that is not a JSON array becomes an empty list, so it is reported as
            // ListLengthLessThanExpected, the same as [].
            var payments = AsList<PaymentStringV3>(r.Payment);
            if (payments.Count == 0)
                errors.Add(new ValidationError("payment",
                    ValidationCode.ListLengthLessThanExpected));
            for (var i = 0; i < payments.Count; i++)
            {
                // A JSON null inside the array is reported at its index, and the loop moves on so
                // later indexes still match the input.
                if (payments[i] == null)
                {
                    errors.Add(new ValidationError(
                        $"payment[{i}]", ValidationCode.FieldValueInvalid));
                    continue;
                }
                // culture-neutral amounts: a "." separator only, never a comma
                decimal? amount = null;
                // A JSON number reaches TryParse as its JSON text, so 12.5 becomes "12.5" and then
                // 12.5m. A missing amount gives a null string, which fails and is reported as
                // FieldValueInvalid.
                if (decimal.TryParse(Str(payments[i].Amount), NumberStyles.Number,
                        CultureInfo.InvariantCulture, out var a)) amount = a;
                else errors.Add(new ValidationError(
                    $"payment[{i}].amount",
                    ValidationCode.FieldValueInvalid));

                DaltedorPaymentType? ptype = null;
                if (Enum.TryParse<DaltedorPaymentType>(Str(payments[i].PaymentType),
                        true, out var pt) && Enum.IsDefined(pt)) ptype = pt;
                else errors.Add(new ValidationError(
                    $"payment[{i}].paymentType",
                    ValidationCode.FieldValueInvalid));

                // Additional fields are optional, and if they fail to parse the payment is still
                // kept, with its fields left null.
                Dictionary<string, string>? fields = null;
                object? pf = payments[i].PaymentAdditionalFields;
                if (pf != null)
                {
                    try { fields = AsDictionary(pf); }
                    catch { errors.Add(new ValidationError(
                        $"payment[{i}].paymentAdditionalFields",
                        ValidationCode.FieldValueInvalid)); }
                }

                // A payment is kept only when both amount and type parsed, so Payment can hold
                // fewer entries than the request did.
                if (amount.HasValue && ptype.HasValue)
                    inv.Payment.Add(new PosPayment
                    {
                        Amount = amount.Value,
                        PaymentType = ptype.Value,
                        AdditionalFields = fields
                    });
            }
        }

        // Each field passes its own over-length code. A 51-character cashier gives
        // FieldLengthInvalid, a 51-character buyerCostCenterId gives FieldLengthExceeded, and a
        // 61-character invoiceNumber gives FieldOutOfRange. In each case the field is left null.
        inv.Cashier = LimitedString(r.Cashier, 50,
            "cashier", ValidationCode.FieldLengthInvalid, errors);
        inv.BuyerId = LimitedString(r.BuyerId, 20,
            "buyerId", ValidationCode.FieldLengthInvalid, errors);
        inv.BuyerCostCenterId = LimitedString(r.BuyerCostCenterId, 50,
            "buyerCostCenterId", ValidationCode.FieldLengthExceeded, errors);
        inv.InvoiceNumber = LimitedString(r.InvoiceNumber, 60,
            "invoiceNumber", ValidationCode.FieldOutOfRange, errors);

        // This must be set before the referentDocumentDT check, which reads
        // inv.ReferentDocumentNumber.
        string? refDocNo = Str(r.ReferentDocumentNumber);
        if (!string.IsNullOrEmpty(refDocNo))
        {
            if (refDocNo.Length > 50)
                errors.Add(new ValidationError(
                    "referentDocumentNumber", ValidationCode.FieldLengthInvalid));
            else
                inv.ReferentDocumentNumber = refDocNo;
        }
        string? refDocDT = Str(r.ReferentDocumentDT);
        if (!string.IsNullOrEmpty(refDocDT))
        {
            // A valid date with no reference number stores the date and adds FieldRequired on
            // referentDocumentNumber. A 60-character number with a valid date adds both
            // FieldLengthInvalid and FieldRequired, because the too-long number was never stored.
            if (DateTime.TryParse(refDocDT.Trim(), CultureInfo.InvariantCulture,
                    DateTimeStyles.AssumeLocal, out var dt))
            {
                inv.ReferentDocumentDT = dt;
                if (string.IsNullOrWhiteSpace(inv.ReferentDocumentNumber))
                    errors.Add(new ValidationError(
                        "referentDocumentNumber", ValidationCode.FieldRequired));
            }
            else
                errors.Add(new ValidationError(
                    "referentDocumentDT", ValidationCode.FieldValueInvalid));
        }

        // When absent, Options becomes an empty dictionary. When invalid, an error is added and
        // Options is not assigned.
        if (r.Options != null)
        {
            try { inv.Options = AsDictionary(r.Options); }
            catch { errors.Add(new ValidationError(
                "options", ValidationCode.FieldValueInvalid)); }
        }
        else
            inv.Options = new Dictionary<string, string>();
        // Unlike Options, these fields are not assigned when absent.
        if (r.InvoiceAdditionalFields != null)
        {
            try { inv.InvoiceAdditionalFields = AsDictionary(r.InvoiceAdditionalFields); }
            catch { errors.Add(new ValidationError(
                "invoiceAdditionalFields", ValidationCode.FieldValueInvalid)); }
        }

        inv.Items = new List<PosItem>();
        // A missing items value is reported as ListLengthLessThanExpected, whereas a missing
        // payment gives FieldValueInvalid.
        if (r.Items == null)
            errors.Add(new ValidationError("items",
                ValidationCode.ListLengthLessThanExpected));
        else
        {
            var items = AsList<ItemStringV3>(r.Items);
            if (items.Count == 0)
                errors.Add(new ValidationError("items",
                    ValidationCode.ListLengthLessThanExpected));
            for (var i = 0; i < items.Count; i++)
            {
                if (items[i] == null)
                {
                    errors.Add(new ValidationError(
                        $"items[{i}]", ValidationCode.FieldValueInvalid));
                    continue;
                }
                // ParseItem adds the item to inv.Items itself, and only when all its required
                // fields passed.
                ParseItem(items[i], i, inv, errors);
            }
        }

        return inv;
    }

    /// <summary>
    /// Checks each item field on its own and reports it under "items[i].field", using the
    /// lower-case property name via nameof.
    /// </summary>
    private static void ParseItem(ItemStringV3 item, int i, PosInvoiceRequest inv,
        List<ValidationError> errors)
    {
        var code = $"items[{i}]";

        // GTIN is optional, but any value that is present, even an empty string, must be 8 to 14
        // characters long. A JSON number 12345678 becomes "12345678" and is accepted, while a
        // 7-character value is rejected.
        string? gtin = null;
        string? gtinWire = Str(item.gtin);
        if (gtinWire != null)
        {
            // 8-14 covers GTIN-8/12/13/14
            if (gtinWire.Length is < 8 or > 14)
                errors.Add(new ValidationError($"{code}.{nameof(item.gtin)}",
                    ValidationCode.FieldLengthInvalid));
            else gtin = gtinWire;
        }

        string? name = null;
        string? nameWire = Str(item.name);
        if (string.IsNullOrEmpty(nameWire))
            errors.Add(new ValidationError($"{code}.{nameof(item.name)}",
                ValidationCode.FieldRequired));
        else if (nameWire.Length > 2048)
            errors.Add(new ValidationError($"{code}.{nameof(item.name)}",
                ValidationCode.FieldLengthInvalid));
        else name = nameWire;

        decimal? quantity = null;
        if (item.quantity == null)
            errors.Add(new ValidationError($"{code}.{nameof(item.quantity)}",
                ValidationCode.FieldRequired));
        else if (decimal.TryParse(Str(item.quantity), NumberStyles.Number,
                     CultureInfo.InvariantCulture, out var q))
        {
            // Accepts 0.001 up to, but not including, 99999999999.9999. Zero, negatives and 0.0005
            // give FieldOutOfRange.
            if (q < 0.001m || q >= 99999999999.9999m)
                errors.Add(new ValidationError($"{code}.{nameof(item.quantity)}",
                    ValidationCode.FieldOutOfRange));
            else quantity = q;
        }
        else errors.Add(new ValidationError($"{code}.{nameof(item.quantity)}",
            ValidationCode.FieldValueInvalid));

        decimal? unitPrice = null;
        if (item.unitPrice == null)
            errors.Add(new ValidationError($"{code}.{nameof(item.unitPrice)}",
                ValidationCode.FieldRequired));
        else if (decimal.TryParse(Str(item.unitPrice), NumberStyles.Number,
                     CultureInfo.InvariantCulture, out var p))
        {
            // The lower bound is exclusive and the upper bound inclusive, and negative prices are
            // allowed. A price out of range is reported as FieldValueInvalid, not FieldOutOfRange.
            if (p <= -999999999999.99m || p > 999999999999.99m)
                errors.Add(new ValidationError($"{code}.{nameof(item.unitPrice)}",
                    ValidationCode.FieldValueInvalid));
            else unitPrice = p;
        }
        else errors.Add(new ValidationError($"{code}.{nameof(item.unitPrice)}",
            ValidationCode.FieldValueInvalid));

        List<char>? labels = null;
        if (item.labels == null)
            errors.Add(new ValidationError($"{code}.{nameof(item.labels)}",
                ValidationCode.FieldRequired));
        else
        {
            // ParseLabels throws on bracketed text that is not valid JSON, and that becomes a
            // single labels error. Errors for single elements are added inside it, and the list is
            // still returned.
            try { labels = ParseLabels(item.labels, i, errors); }
            catch { errors.Add(new ValidationError($"{code}.{nameof(item.labels)}",
                ValidationCode.FieldValueInvalid)); }
        }

        decimal? totalAmount = null;
        if (item.totalAmount == null)
            errors.Add(new ValidationError($"{code}.{nameof(item.totalAmount)}",
                ValidationCode.FieldRequired));
        else if (decimal.TryParse(Str(item.totalAmount), NumberStyles.Number,
                     CultureInfo.InvariantCulture, out var t))
        {
            // The upper bound, 99999999999, is inclusive and lower than the unit-price bound, and
            // the lower bound is exclusive.
            if (t <= -999999999999m || t > 99999999999m)
                errors.Add(new ValidationError($"{code}.{nameof(item.totalAmount)}",
                    ValidationCode.FieldValueInvalid));
            else totalAmount = t;
        }
        else errors.Add(new ValidationError($"{code}.{nameof(item.totalAmount)}",
            ValidationCode.FieldValueInvalid));

        Dictionary<string, string>? itemAdditionalFields = null;
        object? itemAdditionalFieldsWire = item.itemAdditionalFields;
        if (itemAdditionalFieldsWire != null)
        {
            try { itemAdditionalFields = AsDictionary(itemAdditionalFieldsWire); }
            catch { errors.Add(new ValidationError(
                $"{code}.{nameof(item.itemAdditionalFields)}",
                ValidationCode.FieldValueInvalid)); }
        }

        // GTIN and additional fields never block the item. Labels can be empty or partial when
        // some elements were rejected, and the item is still added in that case.
        if (!string.IsNullOrEmpty(name) && quantity.HasValue && unitPrice.HasValue
            && labels != null && totalAmount.HasValue)
            inv.Items.Add(new PosItem
            {
                Gtin = gtin, Name = name!, Quantity = quantity.Value,
                UnitPrice = unitPrice.Value, Labels = labels,
                TotalAmount = totalAmount.Value,
                AdditionalFields = itemAdditionalFields
            });
    }

    /// <summary>
    /// The raw JSON value as a string — a JsonElement string unwraps to its
    /// text; a JSON null gives null; any other JsonElement stays raw via its
    /// ToString().
    /// </summary>
    private static string? Str(object? value) => value switch
    {
        null => null,
        JsonElement { ValueKind: JsonValueKind.String } e => e.GetString(),
        JsonElement { ValueKind: JsonValueKind.Null } => null,
        JsonElement e => e.ToString(),
        _ => value.ToString()
    };

    /// <summary>
    /// A list that is already typed is returned as the same instance. Anything other than a JSON
    /// array gives an empty list, and null elements in an array stay null for the caller to report.
    /// </summary>
    private static List<T> AsList<T>(object value)
    {
        if (value is List<T> l) return l;
        return value is JsonElement { ValueKind: JsonValueKind.Array } e
            ? e.EnumerateArray()
                .Select(x => x.ValueKind == JsonValueKind.Object ? x.Deserialize<T>(Web)! : default!)
                .ToList()
            : new List<T>();
    }

    private static Dictionary<string, string> AsDictionary(object value)
    {
        // An existing dictionary is returned as it is, not copied.
        if (value is Dictionary<string, string> d) return d;
        // Every value is stringified: strings → their content, null → empty,
        // the rest → raw JSON text.
        var element = value is JsonElement e
            ? e
            : JsonSerializer.SerializeToElement(value, Web);
        // Callers catch any exception from this method and record FieldValueInvalid on their own
        // field name.
        if (element.ValueKind != JsonValueKind.Object)
            throw new FormatException(
                $"\"options\" must be a JSON object, got {element.ValueKind}.");
        var dict = new Dictionary<string, string>();
        // For example, {"a":1,"b":null,"c":"x","d":[1]} gives a="1", b="", c="x" and d="[1]". When
        // a name repeats, the last value wins.
        foreach (var property in element.EnumerateObject())
            dict[property.Name] = property.Value.ValueKind switch
            {
                JsonValueKind.String => property.Value.GetString() ?? string.Empty,
                JsonValueKind.Null => string.Empty,
                _ => property.Value.GetRawText()
            };
        return dict;
    }

    /// <summary>
    /// "labels" may be a string or a char array: a JSON array of one-character
    /// items is taken as the chars (per-item errors otherwise); a non-array
    /// string is filtered to its letters/digits.
    /// </summary>
    private static List<char> ParseLabels(object value, int i, List<ValidationError> errors)
    {
        if (value is List<char> c) return c;
        if (value is JsonElement { ValueKind: JsonValueKind.Array } je)
            return LabelsFromArray(je, i, errors);

        // "A B-1" gives ['A','B','1'] and an empty string gives an empty list with no error. Text
        // starting with '[' is parsed as a JSON array instead.
        string s = Str(value) ?? string.Empty;
        return s.TrimStart().StartsWith('[')
            ? LabelsFromArray(JsonSerializer.Deserialize<JsonElement>(s, Web), i, errors)
            : s.Where(char.IsLetterOrDigit).ToList();
    }

    private static List<char> LabelsFromArray(JsonElement array, int i,
        List<ValidationError> errors)
    {
        var list = new List<char>();
        var j = 0;
        // j counts every element, rejected ones included, so error paths name the element's
        // position in the input.
        foreach (var element in array.EnumerateArray())
        {
            var code = $"items[{i}].labels[{j}]";
            string? s = element.ValueKind == JsonValueKind.String
                ? element.GetString()
                : element.ValueKind == JsonValueKind.Null
                    ? null
                    : element.GetRawText();
            // For example, ["A","BC",null,5,true] gives ['A','5'], with errors at labels[1],
            // labels[2] and labels[4], because the raw text "true" is four characters long.
            if (string.IsNullOrEmpty(s) || s.Length != 1)
                errors.Add(new ValidationError(code, ValidationCode.FieldValueInvalid));
            else
                list.Add(s![0]);
            j++;
        }
        return list;
    }

    private static string? LimitedString(object? value, int max, string field,
        ValidationCode overCode, List<ValidationError> errors)
    {
        // A missing value gives null with no error, and an empty string is kept as it is; only
        // length is checked.
        string? s = Str(value);
        if (s == null) return null;
        if (s.Length > max) { errors.Add(new ValidationError(field, overCode)); return null; }
        return s;
    }
}
