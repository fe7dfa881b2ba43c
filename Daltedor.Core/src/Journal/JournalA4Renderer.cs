/*
 * Draws a journal model onto one or more A4 PDF pages with SkiaSharp and returns the finished PDF
 * bytes. Render lays out a two-column header of label/value rows, with an optional QR image at the
 * top right. Below it come an items table and a tax-rates table, and their rows continue onto new
 * pages under a repeated heading once the cursor passes a fixed depth. Field, RightText and Fit do
 * the shared drawing, while Dt, Qty, Title and PaymentName turn model values into
 * invariant-culture text. Every y value is a text baseline, measured in points from the top of the
 * page.
 */
using System.Globalization;
using Daltedor.Core.Reports;
using SkiaSharp;

namespace Daltedor.Core.Journal;

/// <summary>
/// Renders a journal as an A4 PDF.
/// </summary>
public static class JournalA4Renderer
{
    /// <summary>
    /// A4 page size in PDF points; every other coordinate in this class is in the same unit.
    /// </summary>
    private const float PageW = 595f;
    private const float PageH = 842f;
    private const float Margin = 42f;
    private const float MidX = 300f;
    /// <summary>
    /// Side length of the square that the QR image is scaled into.
    /// </summary>
    private const float QrSize = 120f;

    /// <summary>
    /// Throws on a null model. A QR string that is not valid Base64 throws from Convert, while
    /// bytes that do not decode as an image are skipped and the page is drawn without a QR.
    /// </summary>
    public static byte[] Render(JournalModel m, string? qrCodeBase64)
    {
        ArgumentNullException.ThrowIfNull(m);
        var inv = CultureInfo.InvariantCulture;

        // Falls back to the default typeface when the named family is missing, and the bold face
        // falls back to the regular one.
        using var tf = SKTypeface.FromFamilyName("Segoe UI", SKFontStyle.Normal)
                       ?? SKTypeface.CreateDefault();
        using var tfBold = SKTypeface.FromFamilyName("Segoe UI", SKFontStyle.Bold) ?? tf;
        using var fLabel = new SKFont(tfBold, 9);
        using var fValue = new SKFont(tf, 9);
        using var fH = new SKFont(tfBold, 12);
        using var fErr = new SKFont(tfBold, 10);

        using var ink = new SKPaint { IsAntialias = true, Color = SKColors.Black };
        using var faint = new SKPaint { IsAntialias = true, Color = new SKColor(0xCC, 0xCC, 0xCC), StrokeWidth = 0.6f };
        using var headerRule = new SKPaint { IsAntialias = true, Color = new SKColor(0x55, 0x55, 0x55), StrokeWidth = 0.8f };

        // The PDF is written into this stream, and the document is closed before ToArray copies
        // it, so the returned bytes are complete.
        using var ms = new MemoryStream();
        using (var doc = SKDocument.CreatePdf(ms))
        {
            var canvas = doc.BeginPage(PageW, PageH);
            canvas.Clear(SKColors.White);

            // This is the right edge of every row, rule and table, 42 points in from the page's
            // right side.
            var rightEdge = PageW - Margin; // 553

            // QR top-right
            if (qrCodeBase64 is not null)
            {
                using var bm = SKBitmap.Decode(Convert.FromBase64String(qrCodeBase64));
                if (bm is not null)
                {
                    // Large bitmaps are first shrunk to 340x340 with nearest-neighbour sampling.
                    var small = bm.Width > 340
                        ? bm.Resize(new SKImageInfo(340, 340), new SKSamplingOptions(SKFilterMode.Nearest))
                        : null;
                    // The image is scaled again into the QR square with linear sampling. The
                    // finally block disposes only the resized copy, because bm has its own using.
                    try
                    {
                        using var img = SKImage.FromBitmap(small ?? bm);
                        // With the constants above, the QR square spans x 433 to 553 and y 42 to
                        // 162.
                        canvas.DrawImage(img, new SKRect(rightEdge - QrSize, Margin, rightEdge, Margin + QrSize),
                            new SKSamplingOptions(SKFilterMode.Linear), null);
                    }
                    finally
                    {
                        small?.Dispose();
                    }
                }
            }

            // Left column (matches PDF)
            var ytop = 50f;
            // Total tax is summed from the tax rows, so it always agrees with the tax table below.
            var taxTotal = m.TaxItems.Sum(t => t.Amount);
            // Only the first payment's type is shown. With no payments, the field reads "-".
            string pmName = m.Payments.Count > 0 ? PaymentName(m.Payments[0].PaymentType) : "-";
            // Each enum name is passed through Title and the two are joined, so invoice type
            // Normal with transaction Refund reads "Normal Refund".
            string typeLine = $"{Title(m.InvoiceType.ToString())} {Title(m.TransactionType.ToString())}".Trim();
            string fiscal = m.IsFiscalInvoice ? "FISCAL INVOICE" : "THIS IS NOT A FISCAL INVOICE";

            var leftY = ytop;
            // Left-column values are right-aligned at x 282, 18 points short of the right column's
            // start, and each Field moves down 20 points.
            leftY = Field(canvas, Margin, MidX - 18f, leftY, "TIN:", m.Tin, fLabel, fValue, ink, faint);
            leftY = Field(canvas, Margin, MidX - 18f, leftY, "Vendor:", m.BusinessName, fLabel, fValue, ink, faint);
            leftY = Field(canvas, Margin, MidX - 18f, leftY, "Store:", m.LocationName, fLabel, fValue, ink, faint);
            leftY = Field(canvas, Margin, MidX - 18f, leftY, "Address:", m.Address, fLabel, fValue, ink, faint);
            leftY = Field(canvas, Margin, MidX - 18f, leftY, "District:", m.District, fLabel, fValue, ink, faint);
            leftY = Field(canvas, Margin, MidX - 18f, leftY, "Buyer's TIN:", m.BuyerId ?? "", fLabel, fValue, ink, faint);
            leftY = Field(canvas, Margin, MidX - 18f, leftY, "Buyer's Cost Center:", m.BuyerCostCenterId ?? "", fLabel, fValue, ink, faint);
            leftY = Field(canvas, Margin, MidX - 18f, leftY, "Cashier:", m.Cashier ?? "", fLabel, fValue, ink, faint);
            leftY = Field(canvas, Margin, MidX - 18f, leftY, "POS Number:", m.PosNumber ?? "", fLabel, fValue, ink, faint);
            leftY = Field(canvas, Margin, MidX - 18f, leftY, "POS Time:", Dt(m.PosDateTime), fLabel, fValue, ink, faint);
            // The reference row is drawn only when a value is present, so the left column's height
            // varies.
            if (!string.IsNullOrWhiteSpace(m.ReferentDocumentNumber))
            {
                leftY = Field(canvas, Margin, MidX - 18f, leftY, "Ref No:", m.ReferentDocumentNumber!, fLabel,
                    fValue, ink, faint);
            }

            // Right column
            var rightY = 178f;
            // The right column starts at 178, below the QR square's bottom at 162, so the two do
            // not overlap.
            rightY = Field(canvas, MidX, rightEdge, rightY, "Invoice No:", m.InvoiceNumber, fLabel, fValue, ink, faint);
            // These two plain-text lines are advanced by hand, 20 and 24 points, because they have
            // no Field rule.
            canvas.DrawText("Invoice is verified", MidX, rightY, fValue, ink);
            rightY += 20f;
            canvas.DrawText(fiscal, MidX, rightY, fErr, ink);
            rightY += 24f;
            rightY = Field(canvas, MidX, rightEdge, rightY, "Total Purchase:", m.TotalAmount.ToString("N2", inv), fLabel, fValue, ink, faint);
            rightY = Field(canvas, MidX, rightEdge, rightY, "Total Tax:", taxTotal.ToString("N2", inv), fLabel, fValue, ink, faint);
            rightY = Field(canvas, MidX, rightEdge, rightY, "Payment Method:", pmName, fLabel, fValue, ink, faint);
            rightY = Field(canvas, MidX, rightEdge, rightY, "Invoice Type:", typeLine, fLabel, fValue, ink, faint);
            // The secure element time is converted to the machine's local time before formatting,
            // while POS Time is formatted as stored.
            rightY = Field(canvas, MidX, rightEdge, rightY, "Secure Element Time:", Dt(m.DaltedorDateTimeUtc.ToLocalTime()), fLabel, fValue, ink, faint);
            rightY = Field(canvas, MidX, rightEdge, rightY, "Invoice Counter:", m.InvoiceCounter, fLabel, fValue, ink, faint);

            // Tables start 22 points below whichever header column ends lower.
            var itemsTop = Math.Max(leftY, rightY) + 22f;

            // Items table
            canvas.DrawText("Items", Margin, itemsTop, fH, ink);
            var yCur = itemsTop + 16f;
            var cName = Margin;
            // The column right edges fall at 343, 453 and 553, and each header and value is
            // right-aligned to them.
            var cPrice = rightEdge - 210f;
            var cQty = rightEdge - 100f;
            var cTotal = rightEdge;
            canvas.DrawText("Name", cName, yCur, fLabel, ink);
            RightText(canvas, "Price", cPrice, yCur, fLabel, ink);
            RightText(canvas, "Quantity", cQty, yCur, fLabel, ink);
            RightText(canvas, "Total Price", cTotal, yCur, fLabel, ink);
            yCur += 5f;
            canvas.DrawLine(Margin, yCur, rightEdge, yCur, headerRule);
            yCur += 17f;

            foreach (var it in m.Items)
            {
                // Once the baseline passes 780, the row moves to a new page that starts at the
                // margin. The heading and column labels are repeated there, so the continued table
                // looks like the first.
                if (yCur > 780f)
                {
                    doc.EndPage();
                    canvas = doc.BeginPage(PageW, PageH);
                    canvas.Clear(SKColors.White);
                    yCur = Margin;
                    canvas.DrawText("Items (continued)", Margin, yCur, fH, ink);
                    yCur += 16f;
                    canvas.DrawText("Name", cName, yCur, fLabel, ink);
                    RightText(canvas, "Price", cPrice, yCur, fLabel, ink);
                    RightText(canvas, "Quantity", cQty, yCur, fLabel, ink);
                    RightText(canvas, "Total Price", cTotal, yCur, fLabel, ink);
                    yCur += 5f;
                    canvas.DrawLine(Margin, yCur, rightEdge, yCur, headerRule);
                    yCur += 17f;
                }

                // Labels are joined with no separator, so an item "Bread" with labels A and B
                // reads "Bread (AB)".
                var label = (it.Labels?.Count ?? 0) > 0
                    ? $"{it.Name} ({string.Concat(it.Labels!)})"
                    : it.Name;
                // The name is cut to fit 12 points short of where the right-aligned price text
                // starts, so at most 343 − 42 − 12 = 289 points.
                var price = it.UnitPrice is not null ? it.UnitPrice.Value.ToString("N2", inv) : "";
                canvas.DrawText(Fit(label, cPrice - fValue.MeasureText(price) - cName - 12, fValue), cName, yCur, fValue, ink);
                RightText(canvas, price, cPrice, yCur, fValue, ink);
                RightText(canvas, Qty(it.Quantity), cQty, yCur, fValue, ink);
                RightText(canvas, it.TotalAmount.ToString("N2", inv), cTotal, yCur, fValue, ink);
                yCur += 16f;
                // Each rule is drawn 4 points above the next baseline, so it sits under the row
                // just written.
                canvas.DrawLine(Margin, yCur - 4f, rightEdge, yCur - 4f, faint);
            }

            // Taxes table
            yCur += 18f;
            // The break limit here is 745, lower than the 780 used for rows. After a break, the
            // ordinary "Tax Rates" heading is drawn at the top of the new page.
            if (yCur > 745f)
            {
                doc.EndPage();
                canvas = doc.BeginPage(PageW, PageH);
                canvas.Clear(SKColors.White);
                yCur = Margin;
            }

            canvas.DrawText("Tax Rates", Margin, yCur, fH, ink);
            yCur += 16f;
            var tLabel = Margin;
            var tName = Margin + 120f;
            var tRate = rightEdge - 110f;
            var tTax = rightEdge;
            canvas.DrawText("Label", tLabel, yCur, fLabel, ink);
            canvas.DrawText("Name", tName, yCur, fLabel, ink);
            RightText(canvas, "Rate", tRate, yCur, fLabel, ink);
            RightText(canvas, "Tax", tTax, yCur, fLabel, ink);
            yCur += 5f;
            canvas.DrawLine(Margin, yCur, rightEdge, yCur, headerRule);
            yCur += 17f;

            foreach (var tx in m.TaxItems)
            {
                if (yCur > 780f)
                {
                    doc.EndPage();
                    canvas = doc.BeginPage(PageW, PageH);
                    canvas.Clear(SKColors.White);
                    yCur = Margin;
                    canvas.DrawText("Tax Rates (continued)", Margin, yCur, fH, ink);
                    yCur += 16f;
                    canvas.DrawText("Label", tLabel, yCur, fLabel, ink);
                    canvas.DrawText("Name", tName, yCur, fLabel, ink);
                    RightText(canvas, "Rate", tRate, yCur, fLabel, ink);
                    RightText(canvas, "Tax", tTax, yCur, fLabel, ink);
                    yCur += 5f;
                    canvas.DrawLine(Margin, yCur, rightEdge, yCur, headerRule);
                    yCur += 17f;
                }

                canvas.DrawText(tx.Label.ToString(), tLabel, yCur, fValue, ink);
                canvas.DrawText(Fit(tx.CategoryName, tRate - tName - 12, fValue), tName, yCur, fValue, ink);
                // A CategoryType of 2 prints the rate as a plain number. Any other type adds a
                // percent sign, so 16 becomes "16.00%".
                var rate = tx.CategoryType == 2 ? tx.Rate.ToString("N2", inv) : $"{tx.Rate.ToString("N2", inv)}%";
                RightText(canvas, rate, tRate, yCur, fValue, ink);
                RightText(canvas, tx.Amount.ToString("N2", inv), tTax, yCur, fValue, ink);
                yCur += 16f;
                canvas.DrawLine(Margin, yCur - 4f, rightEdge, yCur - 4f, faint);
            }

            // EndPage ends whichever page holds the last row, and Close then finishes the PDF in
            // ms before its bytes are read.
            doc.EndPage();
            doc.Close();
        }

        return ms.ToArray();
    }

    /// <summary>
    /// Draws the label left-aligned at x0 and the value right-aligned to x1, with a faint rule 5
    /// points under the baseline. It returns the next row's baseline, 20 points lower.
    /// </summary>
    private static float Field(SKCanvas c, float x0, float x1, float y, string label, string? value,
        SKFont fLabel, SKFont fValue, SKPaint ink, SKPaint faint)
    {
        c.DrawText(label, x0, y, fLabel, ink);
        RightText(c, value, x1, y, fValue, ink);
        c.DrawLine(x0, y + 5f, x1, y + 5f, faint);
        return y + 20f;
    }

    /// <summary>
    /// The text starts its measured width to the left of rightX, so it ends at rightX. A null
    /// string draws as empty.
    /// </summary>
    private static void RightText(SKCanvas c, string? s, float rightX, float y, SKFont f, SKPaint ink)
    {
        s ??= "";
        c.DrawText(s, rightX - f.MeasureText(s), y, f, ink);
    }

    /// <summary>
    /// Removes one character at a time until the text plus an ellipsis fits the width. If even the
    /// ellipsis alone is too wide, only the ellipsis is returned.
    /// </summary>
    private static string Fit(string? value, float width, SKFont font)
    {
        var s = value ?? "";
        if (font.MeasureText(s) <= width)
        {
            return s;
        }

        while (s.Length > 0 && font.MeasureText(s + "…") > width)
        {
            s = s[..^1];
        }

        return s + "…";
    }

    /// <summary>
    /// Formats the day first with a 12-hour clock and a lowercased am/pm marker. A null time gives
    /// an empty string.
    /// </summary>
    private static string Dt(DateTime? d)
    {
        if (d is not { } value)
        {
            return "";
        }

        return value.ToString("dd/MM/yyyy h:mm:ss tt", CultureInfo.InvariantCulture).ToLowerInvariant();
    }

    /// <summary>
    /// Whole quantities print without decimals, so 3.0 becomes "3". Others keep up to three places,
    /// so 1.25 stays "1.25" and 0.3333 becomes "0.333".
    /// </summary>
    private static string Qty(decimal q)
    {
        if (q == Math.Truncate(q))
        {
            return ((long)q).ToString(CultureInfo.InvariantCulture);
        }

        return q.ToString("0.###", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Upper-cases the first character and lower-cases the rest, so "REFUND" becomes "Refund". An
    /// empty string is returned as it is.
    /// </summary>
    private static string Title(string s)
    {
        if (s.Length == 0)
        {
            return s;
        }

        return char.ToUpperInvariant(s[0]) + s[1..].ToLowerInvariant();
    }

    private static string PaymentName(DaltedorPaymentType p)
    {
        // Any payment type not listed here falls back to its enum name.
        return p switch
        {
            DaltedorPaymentType.Cash => "Cash",
            DaltedorPaymentType.Card => "Card",
            DaltedorPaymentType.Check => "Check",
            DaltedorPaymentType.WireTransfer => "Wire Transfer",
            DaltedorPaymentType.Voucher => "Voucher",
            DaltedorPaymentType.MobileMoney => "Mobile Money",
            _ => p.ToString(),
        };
    }
}
