/*
 * Builds the fixed-width receipt text by appending sections in a set order (header, items, total
 * and payments, taxes, footer) to one StringBuilder. Each helper returns lines already padded or
 * aligned to Width, and Create only stitches them together. LabelValue right-aligns a value after
 * its label, Chunk hard-wraps and pads to Width, and WrapCenter word-wraps centered header text.
 * Amounts are rounded half away from zero to two decimals and formatted with the model's culture,
 * so separators follow that culture. The enum switches at the end supply the words printed for
 * invoice, transaction and payment types.
 */
using Daltedor.Core.Fiscalization;
using System.Text;

namespace Daltedor.Core.Journal;

public static class JournalGenerator
{
    /// <summary>
    /// Every padding calculation below is derived from this width, and the fixed header, footer and
    /// column-title strings are laid out to match it.
    /// </summary>
    public const int Width = 40;

    private static readonly string DoubleLine = new('=', Width);
    private static readonly string SingleLine = new('-', Width);

    private const string FiscalHeader = "============ FISCAL INVOICE ============";
    private const string NonFiscalHeader = "----- THIS IS NOT A FISCAL RECEIPT -----";
    private const string FiscalFooter = "======== END OF FISCAL INVOICE =========";
    private const string NonFiscalFooter = "----- THIS IS NOT A FISCAL RECEIPT -----";

    private const string ItemHeaderWithPrice = "Name    Price        Qty.          Total";
    private const string ItemHeaderNoPrice = "Name                 Qty.          Total";

    private const string TaxHeader = "Label        Name     Rate           Tax";

    public static string Create(JournalModel m)
    {
        ArgumentNullException.ThrowIfNull(m);

        var ci = m.Culture;
        var sb = new StringBuilder();

        // Header
        sb.AppendLine(m.IsFiscalInvoice ? FiscalHeader : NonFiscalHeader);
        sb.AppendLine(WrapCenter(m.Tin));
        // An empty field still emits a blank line, so these four header rows are always present
        // and the header height does not vary.
        sb.AppendLine(string.IsNullOrEmpty(m.BusinessName) ? string.Empty : WrapCenter(m.BusinessName));
        sb.AppendLine(string.IsNullOrEmpty(m.LocationName) ? string.Empty : WrapCenter(m.LocationName));
        sb.AppendLine(string.IsNullOrEmpty(m.Address) ? string.Empty : WrapCenter(m.Address));
        sb.AppendLine(string.IsNullOrEmpty(m.District) ? string.Empty : WrapCenter(m.District));

        sb.AppendLine(LabelValue("Cashier: ", m.Cashier ?? string.Empty));

        // Unlike the seller fields above, optional buyer and POS lines are left out entirely when
        // null or whitespace.
        if (!string.IsNullOrWhiteSpace(m.BuyerId))
        {
            sb.AppendLine(LabelValue("Buyer: ", m.BuyerId));
        }

        if (!string.IsNullOrWhiteSpace(m.BuyerCostCenterId))
        {
            sb.AppendLine(LabelValue("Buyers Cost Center: ", m.BuyerCostCenterId));
        }

        if (!string.IsNullOrWhiteSpace(m.PosNumber))
        {
            sb.AppendLine(LabelValue("POS Number: ", m.PosNumber));
        }

        if (m.PosDateTime.HasValue)
        {
            sb.AppendLine(LabelValue("POS Time: ", Dt(m.PosDateTime.Value)));
        }

        if (!string.IsNullOrWhiteSpace(m.ReferentDocumentNumber))
        {
            sb.AppendLine(LabelValue("Ref No: ", m.ReferentDocumentNumber));
        }

        // The reference date is printed only together with a reference number; a date without a
        // number is dropped.
        if (m.ReferentDocumentDateTime.HasValue && !string.IsNullOrWhiteSpace(m.ReferentDocumentNumber))
        {
            sb.AppendLine(LabelValue("Ref DT: ", Dt(m.ReferentDocumentDateTime.Value)));
        }

        // Centers the type words between dashes, e.g. "NORMAL SALE" (11 chars) gets (40-11)/2 = 14
        // dashes on the left and 15 on the right.
        sb.AppendLine(CenterWithDashes(InvoiceTypeText(m.InvoiceType).ToUpperInvariant() + " " + TransactionTypeText(m.TransactionType).ToUpperInvariant()));

        // Items
        sb.AppendLine(Center("Items"));
        sb.AppendLine(DoubleLine);
        // The price header is chosen once for the whole list: a single item with a unit price
        // switches every row to the price layout.
        sb.AppendLine(m.Items.Any(i => i.UnitPrice.HasValue) ? ItemHeaderWithPrice : ItemHeaderNoPrice);
        sb.Append(RenderItems(m.Items, m.TransactionType, ci));
        sb.AppendLine(SingleLine);
        // The label changes for refunds, but TotalAmount is printed as given, with no sign change.
        sb.AppendLine(LabelValue(m.TransactionType != DaltedorTransactionType.Refund ? "Total Purchase: " : "Total Refund: ",
            RoundAway(m.TotalAmount, 2).ToString("N2", ci)));
        sb.Append(RenderPayments(m.Payments, ci));

        if (!m.IsFiscalInvoice)
        {
            sb.AppendLine(SingleLine);
            sb.AppendLine(Center("THIS IS NOT A FISCAL INVOICE"));
        }

        // Taxes
        sb.AppendLine(DoubleLine);
        sb.AppendLine(TaxHeader);
        sb.Append(RenderTaxes(m.TaxItems, m.Currency, ci));
        sb.AppendLine(SingleLine);
        // Summing the already-rounded amounts keeps the printed total equal to the sum of the
        // printed tax lines.
        sb.AppendLine(LabelValue("Total Tax: ", m.TaxItems.Sum(t => RoundAway(t.Amount, 2)).ToString("N2", ci)));
        sb.AppendLine(DoubleLine);

        // Footer
        sb.AppendLine(LabelValue("DALTEDOR Time: ", Dt(m.DaltedorDateTimeUtc.ToLocalTime())));
        sb.AppendLine(LabelValue("DALTEDOR Invoice No: ", m.InvoiceNumber));
        sb.AppendLine(LabelValue("Invoice Counter: ", m.InvoiceCounter));
        sb.AppendLine(DoubleLine);
        sb.AppendLine(m.IsFiscalInvoice ? FiscalFooter : NonFiscalFooter);

        return sb.ToString();
    }

    /// <summary>
    /// Invariant culture with lowercasing prints the AM/PM designator as "am"/"pm" whatever the
    /// model's culture is.
    /// </summary>
    private static string Dt(DateTime value) =>
        value.ToString("dd/MM/yyyy h:mm:ss tt", System.Globalization.CultureInfo.InvariantCulture).ToLowerInvariant();

    private static string RenderItems(IReadOnlyList<JournalItem> items, DaltedorTransactionType txn,
        System.Globalization.CultureInfo ci)
    {
        var sb = new StringBuilder();
        foreach (var item in items)
        {
            // Items without a unit price get an empty price column, which PadLeft(13) below turns
            // into 13 spaces.
            var priceStr = item.UnitPrice.HasValue ? RoundAway(item.UnitPrice.Value, 2).ToString("N2", ci) : string.Empty;
            AppendItemNameLine(sb, item);

            var amt = item.TotalAmount;
            // Refund rows show negated line totals, so positive refund amounts print as negative
            // values.
            if (txn == DaltedorTransactionType.Refund)
            {
                amt = -amt;
            }

            var total = RoundAway(amt, 2).ToString("N2", ci);

            // Column widths shrink as the total grows so the row stays 40 wide: total "1,234.56"
            // (8 chars) gives totalWidth 11 and qtyWidth 16, and 13+11+16 = 40.
            int totalWidth = total.Length < 15 ? 11 : total.Length >= 16 ? 8 : 9;
            int prefix = 13;
            int qtyWidth = Width - (prefix + totalWidth);

            // A price of 15 or more chars overflows its 13-column pad by two, so both later
            // columns give up one column each.
            if (priceStr.Length >= 15)
            {
                totalWidth--;
                qtyWidth--;
            }

            // Whole quantities print without decimals ("3"), fractional ones with three ("2.5"
            // becomes "2.500").
            var qty = HasDecimalPart(item.Quantity) ? RoundAway(item.Quantity, 3).ToString("N3", ci) : item.Quantity.ToString("0", ci);
            sb.AppendLine(priceStr.PadLeft(13) + qty.PadLeft(totalWidth) + total.PadLeft(qtyWidth));
        }
        return sb.ToString();
    }

    private static void AppendItemNameLine(StringBuilder sb, JournalItem item)
    {
        var labels = string.Empty;
        foreach (var l in item.Labels)
        {
            labels += l + ", ";
        }

        // Removes the trailing ", " left by the loop: labels A and B become "Milk (A, B)". No
        // labels yield "Milk ()".
        labels = labels.TrimEnd(' ').TrimEnd(',');
        var fullName = item.Name + " (" + labels + ")";
        foreach (var chunk in Chunk(fullName, Width))
        {
            sb.AppendLine(chunk);
        }
    }

    private static string RenderPayments(IReadOnlyList<JournalPayment> payments, System.Globalization.CultureInfo ci)
    {
        var sb = new StringBuilder();
        foreach (var payment in payments)
        {
            var total = RoundAway(payment.Amount, 2).ToString("N2", ci);
            var label = PaymentTypeText(payment.PaymentType) + ":";
            // The amount is right-aligned in the columns left after the label, e.g. "Cash:" leaves
            // 35.
            sb.AppendLine(label + total.PadLeft(Width - label.Length));
        }
        return sb.ToString();
    }

    private static string RenderTaxes(IReadOnlyList<JournalTaxItem> taxItems, string currency,
        System.Globalization.CultureInfo ci)
    {
        var sb = new StringBuilder();
        foreach (var item in taxItems)
        {
            var total = RoundAway(item.Amount, 2).ToString("N2", ci);
            // Narrows the rate column by one for long totals, which widens the total column from
            // 14 to 15 (40 - (17 + 8)).
            var labelPrefixWidth = total.Length >= 14 ? 8 : 9;

            var rate = item.Rate.ToString("N2", ci) + (item.CategoryType == 2 ? currency : "%");
            // CategoryType 2 shows the rate followed by the currency instead of a percent sign,
            // and the measured width follows the same choice.
            var rateWidth = item.Rate.ToString("N2", ci).Length + (item.CategoryType != 2 ? 1 : currency?.Length ?? 1);

            // A row fits on one line when its parts total at most 32 chars; e.g. "VAT", "18.00%"
            // and "12.50" give 1+3+6+5 = 15.
            if (1 + item.CategoryName.Length + rateWidth + total.Length <= 32)
            {
                sb.Append(item.Label.ToString().PadRight(5));
                sb.Append(item.CategoryName.PadLeft(12));
                sb.Append(rate.PadLeft(labelPrefixWidth));
                sb.AppendLine(total.PadLeft(Width - (17 + labelPrefixWidth)));
            }
            else
            {
                // If the row is too long, the name goes on its own line and the rate and total
                // drop to a second line, with the rate right-aligned at column 26.
                sb.Append(item.Label.ToString().PadRight(5));
                sb.AppendLine(item.CategoryName.PadLeft(12));
                sb.Append(rate.PadLeft(26));
                sb.AppendLine(total.PadLeft(Width - (17 + labelPrefixWidth)));
            }
        }
        return sb.ToString();
    }

    private static string LabelValue(string label, string value)
    {
        // When label and value exceed the width, PadLeft adds nothing and Chunk below splits the
        // line into 40-char pieces joined by Environment.NewLine.
        var fullLine = label + value.PadLeft(Width - label.Length);
        return string.Join(Environment.NewLine, Chunk(fullLine, Width));
    }

    private static IEnumerable<string> Chunk(string s, int width)
    {
        // An empty input still yields one line of spaces rather than nothing.
        if (s.Length == 0)
        {
            yield return string.Empty.PadRight(width);
            yield break;
        }
        var pos = 0;
        while (pos < s.Length)
        {
            // The last chunk is padded with spaces, so every returned line is exactly width long.
            yield return s.Substring(pos, Math.Min(width, s.Length - pos)).PadRight(width);
            pos += width;
        }
    }

    private static string WrapCenter(string s)
    {
        if (s.Length <= Width) return Center(s);
        // Splitting single words longer than the width into 40-char pieces lets every piece fit on
        // a line.
        var words = s.Split(' ', StringSplitOptions.RemoveEmptyEntries).SelectMany(SplitOverlongWord);
        var lines = new List<string>();
        var current = string.Empty;
        foreach (var word in words)
        {
            // current carries a trailing space, which already accounts for the space that joins the
            // next word.
            if (current.Length + word.Length > Width)
            {
                lines.Add(Center(current.Trim()));
                current = word + " ";
            }
            else
            {
                current += word + " ";
            }
        }
        if (!string.IsNullOrWhiteSpace(current)) lines.Add(Center(current.Trim()));
        // Joins with "\n" rather than Environment.NewLine; the PDF renderer splits on '\n' and
        // trims '\r', so both separators render alike.
        return string.Join("\n", lines);
    }

    private static IEnumerable<string> SplitOverlongWord(string word)
    {
        if (word.Length <= Width)
        {
            yield return word;
            yield break;
        }
        for (var pos = 0; pos < word.Length; pos += Width)
        {
            yield return word.Substring(pos, Math.Min(Width, word.Length - pos));
        }
    }

    private static string Center(string s)
    {
        var padding = Width - s.Length;
        if (padding <= 0) return s;
        // An odd padding puts the extra space on the right.
        var left = padding / 2;
        var right = padding - left;
        return new string(' ', left) + s + new string(' ', right);
    }

    private static string CenterWithDashes(string s) =>
        s.PadLeft((Width - s.Length) / 2 + s.Length, '-').PadRight(Width, '-');

    /// <summary>
    /// Midpoints round outward: 2.345 becomes 2.35 and -2.345 becomes -2.35, not the to-even 2.34.
    /// </summary>
    private static decimal RoundAway(decimal value, int decimals) =>
        Math.Round(value, decimals, MidpointRounding.AwayFromZero);

    private static bool HasDecimalPart(decimal value) => value % 1 != 0m;

    /// <summary>
    /// Unknown values map to empty text, which leaves just the joining space inside the dashed
    /// title.
    /// </summary>
    private static string InvoiceTypeText(DaltedorInvoiceType type) => type switch
    {
        DaltedorInvoiceType.Normal => "Normal",
        DaltedorInvoiceType.ProForma => "Proforma",
        DaltedorInvoiceType.Copy => "Copy",
        DaltedorInvoiceType.Training => "Training",
        DaltedorInvoiceType.Advance => "Advance",
        _ => string.Empty
    };

    private static string TransactionTypeText(DaltedorTransactionType type) => type switch
    {
        DaltedorTransactionType.Sale => "Sale",
        DaltedorTransactionType.Refund => "Refund",
        _ => string.Empty
    };

    private static string PaymentTypeText(Reports.DaltedorPaymentType type) => type switch
    {
        Reports.DaltedorPaymentType.Other => "Other",
        Reports.DaltedorPaymentType.Cash => "Cash",
        Reports.DaltedorPaymentType.Card => "Card",
        Reports.DaltedorPaymentType.Check => "Check",
        Reports.DaltedorPaymentType.WireTransfer => "Wire transfer",
        Reports.DaltedorPaymentType.Voucher => "Voucher",
        Reports.DaltedorPaymentType.MobileMoney => "Mobile money",
        _ => string.Empty
    };
}
