/*
 * Turns journal text into a one-page PDF. Each line is drawn centered onto a white raster bitmap,
 * and a decoded QR image is inserted before the last non-blank line. The page width follows the
 * widest measured line, and the height follows the line count plus the QR span. The bitmap is then
 * placed unscaled on a PDF page of the same size, so the PDF holds an image rather than selectable
 * text.
 */
using SkiaSharp;
using System.IO;

namespace Daltedor.Core.Journal;

/// <summary>
/// Renders a plain-text journal into a thermal-receipt-shaped PDF, with the optional QR code embedded
/// above the "END OF FISCAL INVOICE" footer line.
/// </summary>
public static class JournalPdfRenderer
{
    private const float FontSize = 14f;
    private const int LineHeight = 20;
    private const int QrSize = 200;
    private const float QrMargin = 12f;
    private const float MinWidth = 232f;
    /// <summary>
    /// Added to the widest line for horizontal room and to the height as top and bottom space.
    /// </summary>
    private const float SidePadding = 32f;
    private const float TopMargin = 16f;

    public static byte[] RenderPdf(string journal, string? qrCodeBase64)
    {
        ArgumentNullException.ThrowIfNull(journal);

        // Accepts both "\n" and "\r\n" endings; a trailing newline leaves an empty last element,
        // so the footer stays the last non-blank line.
        var lines = journal.Split('\n').Select(l => l.TrimEnd('\r')).ToArray();

        using var typeface = ResolveTypeface();
        using var font = new SKFont(typeface, FontSize);
        // Antialiasing is off so text stays solid black on white.
        using var paint = new SKPaint { Color = SKColors.Black, IsAntialias = false, Style = SKPaintStyle.Fill };

        // Invalid base64 throws from Convert.FromBase64String; a null decode result is treated the
        // same as no QR.
        using var decodedQr = qrCodeBase64 is null
            ? null
            : SKBitmap.Decode(Convert.FromBase64String(qrCodeBase64));
        using var qrImage = decodedQr is null ? null : SKImage.FromBitmap(decodedQr);

        // QR inserted above END OF FISCAL INVOICE line (last non-blank line).
        var qrAnchorIdx = decodedQr is null ? -1 : LastNonBlankIndex(lines);

        // Height grows with content plus the QR span.
        float width = MathF.Max(lines.Length == 0 ? 0f : lines.Max(l => font.MeasureText(l)) + SidePadding, MinWidth);
        // Since width is at least 232, width - 24 is always at least 208, so the QR spans the page
        // minus margins: a 400-wide page gives a 376 square.
        float qrSide = decodedQr is null ? 0f : MathF.Max(QrSize, width - 2 * QrMargin);
        float qrSpan = decodedQr is null ? 0f : qrSide + TopMargin;
        float height = lines.Length * LineHeight + SidePadding + qrSpan;

        // Both sizes are rounded up so that fractional measured widths are not cut off.
        using var bitmap = new SKBitmap((int)Math.Ceiling(width), (int)Math.Ceiling(height), SKColorType.Rgba8888, SKAlphaType.Opaque);
        using (var canvas = new SKCanvas(bitmap))
        {
            canvas.Clear(SKColors.White);
            float y = TopMargin;
            for (var i = 0; i < lines.Length; i++)
            {
                // The QR is drawn at the current y before y moves down for the anchor line, so the
                // image sits above that line.
                if (i == qrAnchorIdx && qrImage is not null)
                {
                    float qrX = (width - qrSide) / 2f;
                    canvas.DrawImage(qrImage, new SKRect(qrX, y, qrX + qrSide, y + qrSide), new SKSamplingOptions(SKFilterMode.Nearest), null);
                    y += qrSpan;
                }
                // y advances before drawing because DrawText places the baseline at y; starting at
                // 16 puts the first baseline at 36.
                y += LineHeight;
                float x = width / 2f - font.MeasureText(lines[i]) / 2f;
                using var blob = SKTextBlob.Create(lines[i], font);
                // When no text blob is produced, as for an empty line, nothing is drawn but y has
                // already advanced.
                if (blob is not null)
                {
                    canvas.DrawText(blob, x, y, paint);
                }
            }
        }

        using var stream = new MemoryStream();
        using var document = SKDocument.CreatePdf(stream);
        using var pageCanvas = document.BeginPage((int)Math.Ceiling(width), (int)Math.Ceiling(height));
        pageCanvas.DrawBitmap(bitmap, 0f, 0f);
        document.EndPage();
        // Closing the document writes out the PDF before the stream is copied to an array.
        document.Close();
        return stream.ToArray();
    }

    /// <summary>
    /// Returns lines.Length when every line is blank; the drawing loop never reaches that index, so
    /// no QR is drawn.
    /// </summary>
    private static int LastNonBlankIndex(string[] lines)
    {
        for (var i = lines.Length - 1; i >= 0; i--)
        {
            if (!string.IsNullOrWhiteSpace(lines[i])) return i;
        }
        return lines.Length;
    }

    /// <summary>
    /// Tries monospaced families in order so the 40-column alignment holds, and falls back to the
    /// default typeface.
    /// </summary>
    private static SKTypeface ResolveTypeface()
    {
        return SKTypeface.FromFamilyName("Consolas", SKFontStyle.Bold)
               ?? SKTypeface.FromFamilyName("Courier New", SKFontStyle.Bold)
               ?? SKTypeface.FromFamilyName("Courier New", SKFontStyle.Normal)
               ?? SKTypeface.CreateDefault();
    }
}
