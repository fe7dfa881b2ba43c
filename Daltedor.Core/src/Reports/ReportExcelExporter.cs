/*
 * Builds a .xlsx file in memory from a detailed report. ToXlsx writes a Summary sheet of key and
 * value rows, then calls WriteTable once per section list, which adds a sheet with a coloured
 * header row and one row per entry. The workbook is saved into a memory stream and returned as
 * bytes.
 */
using ClosedXML.Excel;

namespace Daltedor.Core.Reports;

/// <summary>
/// Renders a decrypted fiscal report as a .xlsx workbook.
/// Summary sheet with totals + one sheet per section.
/// </summary>
public static class ReportExcelExporter
{
    /// <summary>
    /// Header fill shared by every section sheet that WriteTable builds.
    /// </summary>
    private static readonly XLColor HeaderFill = XLColor.FromArgb(0, 103, 192);

    public static byte[] ToXlsx(DetailedReportResponse r, string? businessName = null, string? tin = null)
    {
        ArgumentNullException.ThrowIfNull(r);

        using var wb = new XLWorkbook();

        var summary = wb.Worksheets.Add("Summary");
        int row = 1;
        // Writes a bold key and its value into the current row, then advances the row counter
        // captured from ToXlsx.
        void Kv(string key, XLCellValue value)
        {
            summary.Cell(row, 1).Value = key;
            summary.Cell(row, 1).Style.Font.Bold = true;
            summary.Cell(row, 2).Value = value;
            row++;
        }

        var title = summary.Cell(row, 1);
        title.Value = "Fiscal Report";
        title.Style.Font.Bold = true;
        title.Style.Font.FontSize = 15;
        // Skips one row so the first key lands on row 3, leaving row 2 blank under the title.
        row += 2;

        if (!string.IsNullOrWhiteSpace(businessName)) Kv("Business", businessName);
        if (!string.IsNullOrWhiteSpace(tin)) Kv("TIN", tin);
        Kv("Device UID", r.Uid ?? string.Empty);
        Kv("Period from (UTC)", r.FromUtc);
        Kv("Period to (UTC)", r.ToUtc);
        Kv("Generated (UTC)", r.GeneratedAtUtc);
        // Blank row separating the identity block from the totals.
        row++;
        Kv("Total invoices", r.TotalInvoices);
        Kv("Gross sales", r.GrossSales);
        Kv("Refunds", r.Refunds);
        Kv("Net turnover", r.NetTurnover);
        Kv("Total tax", r.TotalTax);
        Kv("Net of tax", r.NetOfTax);
        Kv("First invoice #", r.FirstInvoiceNumber ?? string.Empty);
        Kv("Last invoice #", r.LastInvoiceNumber ?? string.Empty);
        summary.Columns().AdjustToContents();

        WriteTable(wb, "By Invoice Type",
            new[] { "Type", "Count", "Total" },
            r.ByInvoiceType.Select(x => new XLCellValue[] { x.Name, x.Count, x.Total }));

        WriteTable(wb, "By Transaction",
            new[] { "Transaction", "Count", "Total" },
            r.ByTransaction.Select(x => new XLCellValue[] { x.Name, x.Count, x.Total }));

        WriteTable(wb, "Tax",
            new[] { "Label", "Category", "Rate", "Tax Amount", "Invoices" },
            r.Taxes.Select(x => new XLCellValue[] { x.Label, x.Category, x.Rate, x.TaxAmount, x.InvoiceCount }));

        WriteTable(wb, "Payments",
            new[] { "Type", "Count", "Total" },
            r.Payments.Select(x => new XLCellValue[] { x.Name, x.Count, x.Total }));

        WriteTable(wb, "Items",
            new[] { "Item", "GTIN", "Quantity", "Total" },
            r.Items.Select(x => new XLCellValue[] { x.Name ?? string.Empty, x.Gtin ?? string.Empty, x.Quantity, x.Total }));

        // Saved only after every sheet is added; the byte copy is taken before the workbook and
        // stream are disposed.
        using var ms = new MemoryStream();
        wb.SaveAs(ms);
        return ms.ToArray();
    }

    private static void WriteTable(XLWorkbook workbook, string sheetName, string[] headers,
        IEnumerable<XLCellValue[]> rows)
    {
        var ws = workbook.Worksheets.Add(sheetName);
        for (int c = 0; c < headers.Length; c++)
        {
            var cell = ws.Cell(1, c + 1);
            cell.Value = headers[c];
            cell.Style.Font.Bold = true;
            cell.Style.Fill.BackgroundColor = HeaderFill;
            cell.Style.Font.FontColor = XLColor.White;
        }

        // Data starts under the header; after the loop r is one past the last written row, e.g.
        // three entries leave r at 5.
        int r = 2;
        foreach (var values in rows)
        {
            for (int c = 0; c < values.Length; c++)
                ws.Cell(r, c + 1).Value = values[c];
            r++;
        }

        // An empty section keeps its header row but gets no filter; otherwise the filter spans the
        // header through row r - 1.
        if (r > 2)
            ws.Range(1, 1, r - 1, headers.Length).SetAutoFilter();

        ws.Columns().AdjustToContents();
    }
}
