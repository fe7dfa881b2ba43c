/*
 * Builds a FiscalizationResultV2 in one object initializer. Counters, signature data and
 * verification fields come from the receipt. Tax rows are copied from the computed items, and the
 * seller fields are copied from SellerIdentity. Messages is always "Success".
 */
namespace Daltedor.Core.Fiscalization.V2;

// Assembles the fiscalization result from the invoice receipt and the computed tax rows.
public static class FiscalizationResultV2Factory
{
    /// <param name="journal">Session journal, if any.</param>
    /// <param name="taxGroupRevision">TaxGroup revision the items were signed against.</param>
    public static FiscalizationResultV2 Create(
        InvoiceReceipt receipt,
        IReadOnlyList<ComputedTaxItem> taxItems,
        string requestedBy,
        string signedBy,
        SellerIdentity seller,
        string journal = null,
        int? taxGroupRevision = null)
    {
        // Only these three arguments are checked; requestedBy, signedBy and journal may be null
        // and are stored as given.
        ArgumentNullException.ThrowIfNull(receipt);
        ArgumentNullException.ThrowIfNull(taxItems);
        ArgumentNullException.ThrowIfNull(seller);

        // The InvoiceCounterExtension setter throws ArgumentOutOfRangeException during this
        // initializer if receipt.CounterExtension is null or is neither empty nor two characters
        // long. The total is rounded to 2 decimals away from zero, so 12.345 becomes 12.35. The
        // setter's own 4-decimal rounding then leaves it unchanged. Each tax row keeps RateId,
        // TaxItemId and InvoiceId at 0.
        return new FiscalizationResultV2
        {
            RequestedBy = requestedBy,
            SignedBy = signedBy,
            DateAndTime = receipt.DaltedorDateTime.ToLocalTime(),
            TotalCounter = receipt.TotalCounter,
            TransactionTypeCounter = receipt.TransactionTypeCounter,
            InvoiceCounterExtension = receipt.CounterExtension,
            TotalAmount = Math.Round(receipt.TotalAmount, 2, MidpointRounding.AwayFromZero),
            EncryptedInternalData = receipt.EncryptedInternalDataBase64,
            Signature = receipt.SignatureBase64,
            VerificationUrl = receipt.VerificationUrl,
            VerificationQRCode = receipt.VerificationQrCodeBase64,
            Journal = journal,
            Messages = "Success",
            TaxGroupRevision = taxGroupRevision,

            TaxItems = taxItems.Select(t => new TaxItemV2
            {
                Label = t.Label,
                Amount = t.Amount,
                Rate = t.Rate,
                CategoryName = t.CategoryName,
                CategoryType = t.CategoryType,
                CategoryOrderId = t.CategoryOrderId,
                CategoryId = t.CategoryId
            }).ToList(),

            // Seller identity snapshot stored with the result.
            TIN = seller.Tin,
            BusinessName = seller.BusinessName,
            LocationName = seller.LocationName,
            Address = seller.Address,
            District = seller.District,
            MRC = seller.Mrc
        };
    }
}
