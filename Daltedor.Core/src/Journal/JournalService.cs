/*
 * Produces both forms of a journal: the text is generated once and fed to the PDF renderer with
 * the optional QR. BuildText skips the PDF step.
 */
namespace Daltedor.Core.Journal;

/// <summary>Default <see cref="IJournalService"/> implementation.</summary>
public sealed class JournalService : IJournalService
{
    /// <inheritdoc />
    public JournalResult Build(JournalModel model, string? qrCodeBase64 = null)
    {
        var text = JournalGenerator.Create(model);
        var pdf = JournalPdfRenderer.RenderPdf(text, qrCodeBase64);
        return new JournalResult(text, pdf);
    }

    /// <inheritdoc />
    public string BuildText(JournalModel model) => JournalGenerator.Create(model);
}
