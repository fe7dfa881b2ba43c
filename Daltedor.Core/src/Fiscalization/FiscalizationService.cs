/*
 * Turns a planned invoice into signed fiscal output. SignInvoiceDataBuilder serialises the request
 * into a fixed-width byte stream. SignInvoice runs the safety guards, PIN verification and signing
 * on one Secure Element session. Finalize then builds the invoice number, counter, verification
 * URL and QR code from the parsed result. Finalize relies on the counters, encrypted internal data
 * and signature that SignInvoice returns, so signing comes first. The total is rounded to 4
 * decimals, midpoint away from zero, both in the signed bytes and in the receipt and URL, so those
 * values agree. InvoiceCounters, InvoiceQr and the builder are static helpers with no shared
 * state.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Daltedor.Configuration;
using Daltedor.Core.Audit;
using Daltedor.SmartCard.SecureElement;

namespace Daltedor.Core.Fiscalization;

/// <summary>
/// The TCR signing pipeline for one invoice: builds the bytes a TCR signs, signs
/// them on the SE, parses the result, then finalises the invoice identity.
/// </summary>
public sealed class FiscalizationService : IFiscalizationService
{
    private readonly ISecureElementService _secureElement;
    private readonly ITaxCorePublicKeyProvider _taxCorePublicKey;
    private readonly AuditTrigger _auditTrigger;
    private readonly ILogger<FiscalizationService> _logger;
    /// <summary>
    /// Read once at construction. Every SignInvoice call on this instance uses the same policy
    /// values.
    /// </summary>
    private readonly CardSafetyPolicy _safety;

    public FiscalizationService(
        ISecureElementService secureElement,
        ITaxCorePublicKeyProvider taxCorePublicKey,
        AuditTrigger auditTrigger,
        IOptions<DaltedorOptions> options,
        ILogger<FiscalizationService> logger)
    {
        _secureElement = secureElement;
        _taxCorePublicKey = taxCorePublicKey;
        _auditTrigger = auditTrigger;
        _logger = logger;
        _safety = options.Value.CardSafety;
    }

    /// <summary>Builds the exact bytes signed by the TCR (see <see cref="SignInvoiceDataBuilder"/>).</summary>
    public byte[] BuildSigningBytes(SignInvoiceRequest request)
        => SignInvoiceDataBuilder.Build(request);

    /// <summary>
    /// Opens an SE session, verifies the user PIN, signs the invoice, imports the
    /// TaxCore public key and parses the result.
    /// </summary>
    /// <param name="request">The invoice to sign.</param>
    /// <param name="pin">The user PIN.</param>
    /// <param name="uid">Hex UID of the SIC card (from reader detection).</param>
    /// <param name="readerName">Optional PC/SC reader name; null lets PC/SC pick.</param>
    /// <exception cref="SecureElementException">The SE returned a failure status word.</exception>
    public SignInvoiceResult SignInvoice(
        SignInvoiceRequest request,
        char[] pin,
        string uid,
        string? readerName = null)
    {
        ArgumentNullException.ThrowIfNull(request);
        ArgumentNullException.ThrowIfNull(pin);
        ArgumentException.ThrowIfNullOrWhiteSpace(uid);

        // The exact bytes the SE signs.
        var data = SignInvoiceDataBuilder.Build(request);

        // The signing bytes are built before the session opens, so an out-of-range amount or a bad
        // TIN throws without touching the card.
        using var session = _secureElement.OpenSession(readerName);

        // Safety envelope: refuse to spend a PIN attempt when the card is nearly blocked,
        // and refuse to sign past the hard lifetime amount limit. Both are courtesy pre-flights;
        // the card itself stays the authority.
        CardSafety.GuardPin(session, _safety);
        // This snapshot is taken before signing and is reused below for the warning, the log line
        // and the audit decision.
        var amountStatus = CardSafety.GuardAmount(session, request.TotalAmount, _safety);
        // Example: 850 of 1000 used with WarnAtLimitFraction 0.8 gives 0.85, which logs a warning
        // but still signs.
        if (amountStatus.AmountLimit > 0 && amountStatus.UsedFraction >= _safety.WarnAtLimitFraction)
            _logger.LogWarning(
                "SE amount usage {Used}/{Limit} ({Fraction:P0}) — approaching the limit; an audit reset is due.",
                amountStatus.AmountUsed, amountStatus.AmountLimit, amountStatus.UsedFraction);

        // Reached only after both guards pass, so a guard refusal never costs a PIN attempt.
        session.VerifyPin(pin);

        // Signs the bytes built at the top of the method. The raw response is kept until it is
        // parsed at the end.
        var response = session.SignInvoice(data);

        // A failed public key export is logged and never fails the signing result.
        try { _taxCorePublicKey.EnsureLoaded(session, uid); }
        catch (Exception ex) { _logger.LogWarning(ex, "TaxCore public key export from the SE failed; deferred."); }

        _logger.LogInformation(
            "Signed invoice ({Bytes} response bytes) on SE {Version}; SE amount {Used}/{Limit}",
            response.Length, session.Version, amountStatus.AmountUsed, amountStatus.AmountLimit);

        // This uses the pre-signing usage plus this invoice's total. Example: 980 used, limit 1000
        // and invoice 25 give 1005, which is at least the limit, so the audit is kicked.
        if (amountStatus.AmountLimit > 0 && amountStatus.AmountUsed + request.TotalAmount >= amountStatus.AmountLimit)
        {
            _logger.LogWarning(
                "SE amount limit reached by this invoice ({Used} + {Amount} >= {Limit}); audit brought forward.",
                amountStatus.AmountUsed, request.TotalAmount, amountStatus.AmountLimit);
            _auditTrigger.Kick();
        }

        // Parsing comes after logging and the audit kick, so those have already happened if
        // parsing throws.
        return SignInvoiceResultParser.Parse(response);
    }

    /// <summary>Finalises an invoice's identity, counters and verification URL.</summary>
    public InvoiceReceipt Finalize(
        SignInvoiceRequest request,
        SignInvoiceResult result,
        string uid,
        string verificationUrlPrefix,
        string? cultureName = null)
    {
        ArgumentNullException.ThrowIfNull(request);
        ArgumentNullException.ThrowIfNull(result);

        // Example: an invoice type and a transaction type whose names start with N and S give NS,
        // which becomes ПП under sr-Cyrl-RS and VN under fr-FR.
        var extension = InvoiceCounters.CounterExtension(request.InvoiceType, request.TransactionType, cultureName);
        // The card UID fills both the requested-by and signed-by parts. Example: UID ABCD1234 with
        // total counter 57 gives ABCD1234-ABCD1234-57.
        var invoiceNumber = InvoiceCounters.InvoiceNumber(uid, uid, result.TotalCounter);
        // Example: transaction-type counter 12, total counter 57 and extension NS give 12/57NS.
        var invoiceCounter = InvoiceCounters.InvoiceCounter(
            result.TransactionTypeCounter, result.TotalCounter, extension);

        // The total is inside the signed bytes at 4 decimals; the URL and receipt carry the
        // same 4-decimal value.
        var roundedTotal = Math.Round(request.TotalAmount, 4, MidpointRounding.AwayFromZero);
        // Example of the rounding above: 10.12345 becomes 10.1235, the same value
        // AmountTo7ByteBigEndian encodes into the signed bytes.
        var verificationUrl = VerificationUrl.Build(new VerificationData
        {
            RequestedBy = uid,
            SignedBy = uid,
            TotalCounter = result.TotalCounter,
            TransactionTypeCounter = result.TransactionTypeCounter,
            TotalAmount = roundedTotal,
            DaltedorDateTimeUtc = request.DaltedorDateTimeUtc,
            InvoiceType = request.InvoiceType,
            TransactionType = request.TransactionType,
            BuyerId = request.BuyerId,
            EncryptedInternalData = result.EncryptedInternalData,
            Signature = result.Signature
        }, verificationUrlPrefix);

        // The QR code is rendered from the verification URL built above, so the receipt's URL and
        // QR always carry the same text.
        return new InvoiceReceipt
        {
            InvoiceNumber = invoiceNumber,
            InvoiceCounter = invoiceCounter,
            CounterExtension = extension,
            DaltedorDateTime = request.DaltedorDateTimeUtc,
            TotalAmount = roundedTotal,
            TotalCounter = result.TotalCounter,
            TransactionTypeCounter = result.TransactionTypeCounter,
            VerificationUrl = verificationUrl,
            VerificationQrCodeBase64 = InvoiceQr.GenerateBase64(verificationUrl),
            EncryptedInternalDataBase64 = result.EncryptedInternalDataBase64,
            SignatureBase64 = result.SignatureBase64
        };
    }
}

/// <summary>Invoice counters, the invoice number and the per-culture counter extension.</summary>
/// <remarks>
/// The counter extension is a 2-letter code used in the <c>...&lt;counter&gt;&lt;ext&gt;</c> form;
/// only specific cultures get a transliteration, everything else keeps the Latin code.
/// </remarks>
public static class InvoiceCounters
{
    /// <summary>The invoice number <c>&lt;requestedBy&gt;-&lt;signedBy&gt;-&lt;totalCounter&gt;</c>.</summary>
    public static string InvoiceNumber(string requestedBy, string signedBy, int totalCounter)
        => $"{requestedBy}-{signedBy}-{totalCounter}";

    /// <summary>The invoice counter <c>&lt;transactionCounter&gt;/&lt;totalCounter&gt;&lt;extension&gt;</c>.</summary>
    public static string InvoiceCounter(int transactionTypeCounter, int totalCounter, string extension)
        => $"{transactionTypeCounter}/{totalCounter}{extension}";

    /// <summary>
    /// Culture-specific counter extension: the first letter of each
    /// <see cref="DaltedorInvoiceType"/> / <see cref="DaltedorTransactionType"/> (a 2-letter code), with
    /// Cyrillic or French replacements applied for the supported cultures.
    /// </summary>
    public static string CounterExtension(
        DaltedorInvoiceType invoiceType,
        DaltedorTransactionType transactionType,
        string? cultureName = null)
    {
        // Takes the first character of each enum member's name. Example: names starting with P and
        // R give PR.
        var latin = $"{invoiceType.ToString()[0]}{transactionType.ToString()[0]}";
        // Culture names are matched exactly and case-sensitively, so for example sr or sr-Latn-RS
        // falls to the Latin default.
        return cultureName switch
        {
            "sr-Cyrl-RS" or "sr-Cyrl-BA" => Cyrillic(latin),
            "fr-FR" => French(latin),
            // Every other culture keeps the Latin code.
            _ => latin,
        };
    }

    /// <summary>Latin code -> Serbian Cyrillic letters.</summary>
    private static string Cyrillic(string e) => e
        .Replace("NS", "ПП").Replace("NR", "ПР")
        .Replace("CS", "КП").Replace("CR", "КР")
        .Replace("PS", "РП").Replace("PR", "РР")
        .Replace("TS", "ОП").Replace("TR", "ОР")
        .Replace("AS", "АП").Replace("AR", "АР");

    /// <summary>Latin code -> French letters.</summary>
    private static string French(string e) => e
        .Replace("NS", "VN").Replace("NR", "RN")
        .Replace("CS", "VC").Replace("CR", "RC")
        .Replace("PS", "VP").Replace("PR", "RP")
        .Replace("TS", "VF").Replace("TR", "RF")
        .Replace("AS", "VA").Replace("AR", "RA");
}

/// <summary>Renders a verification URL into a QR GIF.</summary>
public static class InvoiceQr
{
    /// <summary>
    /// Renders <paramref name="content"/> into a GIF, <paramref name="pixelsPerModule"/> pixels
    /// per QR module. Returns an empty array for empty content.
    /// </summary>
    public static byte[] GenerateGif(
        string content,
        int pixelsPerModule = 4,
        QRCoder.QRCodeGenerator.ECCLevel eccLevel = QRCoder.QRCodeGenerator.ECCLevel.L)
    {
        // Null or empty content returns an empty array without creating a generator or a bitmap.
        if (string.IsNullOrEmpty(content)) return [];

        using var generator = new QRCoder.QRCodeGenerator();
        using var data = generator.CreateQrCode(content, eccLevel);
        var matrix = data.ModuleMatrix;
        // The module matrix is square, so its row count gives both width and height in modules.
        // Example: 33 modules at 4 pixels each make a 132 by 132 bitmap.
        var size = matrix.Count;

        using var bitmap = new System.Drawing.Bitmap(size * pixelsPerModule, size * pixelsPerModule,
            System.Drawing.Imaging.PixelFormat.Format32bppArgb);
        // The Graphics object is disposed at the end of this block, before the bitmap is saved, so
        // all drawing has finished before encoding starts.
        using (var graphics = System.Drawing.Graphics.FromImage(bitmap))
        {
            // The whole image is cleared to white first. Then only dark modules are painted, each
            // as a pixelsPerModule square.
            graphics.Clear(System.Drawing.Color.White);
            using var black = new System.Drawing.SolidBrush(System.Drawing.Color.Black);
            // The matrix is indexed row first, so y picks the row and x the column.
            for (var y = 0; y < size; y++)
                for (var x = 0; x < size; x++)
                    if (matrix[y][x])
                        graphics.FillRectangle(black, x * pixelsPerModule, y * pixelsPerModule, pixelsPerModule, pixelsPerModule);
        }

        using var stream = new System.IO.MemoryStream();
        bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Gif);
        // ToArray copies the stream's contents, so the returned array stays valid after the stream
        // is disposed.
        return stream.ToArray();
    }

    /// <summary>Same as <see cref="GenerateGif"/> but returns Base64.</summary>
    public static string GenerateBase64(
        string content,
        int pixelsPerModule = 4,
        QRCoder.QRCodeGenerator.ECCLevel eccLevel = QRCoder.QRCodeGenerator.ECCLevel.L)
        => Convert.ToBase64String(GenerateGif(content, pixelsPerModule, eccLevel));
}

/// <summary>
/// Builds the signing data the TCR signs and that the SE receives: fixed-width fields in
/// big-endian order, TIN/BuyerId right-aligned, amounts as 7-byte unsigned fields.
/// </summary>
public static class SignInvoiceDataBuilder
{
    /// <summary>
    /// Largest amount the 7-byte unsigned field holds at 4 decimals ((2^56 - 1) / 10,000).
    /// </summary>
    internal static readonly decimal MaxAmount7Bytes = new(-1, 16_777_215, 0, false, 4);

    // Unix epoch; the signed date is epoch milliseconds.
    private static readonly DateTime UnixEpoch = new(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    /// <summary>
    /// The invoice stream: the basic fields followed by the tax-item count and that many
    /// [categoryOrderId][7-byte amount] pairs. Passed to the SE and signed by the TCR.
    /// </summary>
    public static byte[] Build(SignInvoiceRequest request)
    {
        ArgumentNullException.ThrowIfNull(request);
        // The stream is the 57-byte basic block (8+20+20+1+1+7) followed by a single count byte.
        // Example: two tax items give 57 + 1 + 2 × 8 = 74 bytes.
        var data = new List<byte>(BuildBasic(request))
        {
            (byte)request.TaxItems.Count
        };
        // Tax items are written in list order, each as one category byte followed by its 7-byte
        // amount.
        foreach (var taxItem in request.TaxItems)
        {
            data.Add((byte)taxItem.CategoryOrderId);
            data.AddRange(AmountTo7ByteBigEndian(taxItem.Amount));
        }
        return [.. data];
    }

    /// <summary>
    /// The basic part: [dateAndTime:8][tin:20][buyerId:20][invoiceType:1][transactionType:1][total:7].
    /// TIN and BuyerId are right-aligned ASCII, left-padded with zeros to 20 bytes.
    /// </summary>
    public static byte[] BuildBasic(SignInvoiceRequest request)
    {
        // The order of these calls is the signed layout, so reordering them changes the bytes the
        // card signs.
        var data = new List<byte>();
        data.AddRange(UnixMillisecondsBigEndian(request.DaltedorDateTimeUtc));
        data.AddRange(RightAligned20(request.Tin, nameof(request.Tin)));
        data.AddRange(RightAligned20(request.BuyerId, nameof(request.BuyerId)));
        // The enum values are cast to one byte each, so their numeric values are signed, not their
        // names.
        data.Add((byte)request.InvoiceType);
        data.Add((byte)request.TransactionType);
        data.AddRange(AmountTo7ByteBigEndian(request.TotalAmount));
        return [.. data];
    }

    /// <summary>The 7-byte unsigned field used by the total amount and every tax-item amount.</summary>
    public static byte[] AmountTo7ByteBigEndian(decimal value)
    {
        // Round to 4 decimals before the range check, so the check applies to the value
        // actually encoded.
        var amount = Math.Round(value, 4, MidpointRounding.AwayFromZero);
        // The check uses the rounded value. Example: 0.00004 rounds to 0 and passes, while
        // -0.00005 rounds to -0.0001 and throws.
        if (amount < 0m || amount > MaxAmount7Bytes)
            throw new ArgumentOutOfRangeException(
                nameof(value), value,
                $"Amount must be between 0 and {MaxAmount7Bytes}.");

        // Scaling by 10,000 gives a whole count of ten-thousandths. Example: 12.5 becomes 125000,
        // encoded as 00 00 00 00 01 E8 48.
        var eightBytes = decimal.ToUInt64(amount * 10_000m);
        var buffer = BitConverter.GetBytes(eightBytes);
        Array.Reverse(buffer); // to big-endian; the first byte is always 0
        // Dropping the first byte leaves the 7 low-order bytes. The range check above ensures no
        // non-zero byte is lost.
        return buffer[1..];
    }

    /// <summary>UTC epoch-milliseconds, big-endian 8 bytes.</summary>
    private static byte[] UnixMillisecondsBigEndian(DateTime utc)
    {
        // ToUniversalTime converts Local and Unspecified values as local time and leaves Utc
        // values as they are. The ulong cast drops any sub-millisecond fraction.
        var epochMillis = (ulong)(utc.ToUniversalTime() - UnixEpoch).TotalMilliseconds;
        var buffer = BitConverter.GetBytes(epochMillis);
        // Reversed so the most significant byte comes first, as the signed layout requires.
        Array.Reverse(buffer);
        return buffer;
    }

    /// <summary>Right-aligns printable ASCII in a zero-filled 20-byte field.</summary>
    private static byte[] RightAligned20(string value, string field)
    {
        var result = new byte[20]; // zero-filled
        // Null, empty and whitespace-only values all produce 20 zero bytes.
        if (string.IsNullOrWhiteSpace(value))
            return result;
        // Anything outside space to tilde is rejected before encoding, so ASCII encoding never
        // substitutes a character and each character is exactly one byte.
        if (value.Any(c => c is < ' ' or > '~'))
            throw new ArgumentException(field + " may contain printable ASCII characters only.", field);
        var ascii = System.Text.Encoding.ASCII.GetBytes(value);
        if (ascii.Length > 20)
            throw new ArgumentException(field + " must be at most 20 ASCII characters.", field);
        // Copies into the tail of the field. Example: a 9-character value lands after 11 zero
        // bytes.
        ascii.CopyTo(result, result.Length - ascii.Length);
        return result;
    }
}
