/*
 * One tax row of a fiscalization result. Its ids, category order and category id are kept out of
 * JSON, while type, rate id, label, amount, rate and name are serialized.
 */
using System.Text.Json.Serialization;

namespace Daltedor.Core.Fiscalization.V2;

public sealed class TaxItemV2
{
    [JsonIgnore]
    public long TaxItemId { get; set; }

    [JsonIgnore]
    public long InvoiceId { get; set; }

    [JsonIgnore]
    public int? CategoryOrderId { get; set; }

    public int CategoryType { get; set; }

    [JsonIgnore]
    public int CategoryId { get; set; }

    public int RateId { get; set; }

    public char Label { get; set; }

    // Each tax row's amount is stored rounded to 4 decimals.
    private decimal _amount;

    public decimal Amount
    {
        get => _amount;
        // For example, 0.123456 is stored as 0.1235.
        set => _amount = Math.Round(value, 4);
    }

    public decimal Rate { get; set; }

    public string CategoryName { get; set; }
}
