namespace Daltedor.Core.Journal;

/// <summary>Builds an invoice journal as 40-column text and as a receipt-style PDF.</summary>
public interface IJournalService
{
    JournalResult Build(JournalModel model, string? qrCodeBase64 = null);
    string BuildText(JournalModel model);
}
