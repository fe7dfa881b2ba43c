/*
 * The validation codes (printed as four digits, the TaxCore error codes) and the POS contracts:
 * the invoice service, the PIN cache, the sign intents and the idempotent-replay stores.
 */
using LiteDB;
using Daltedor.Core.Fiscalization;
using Daltedor.Core.Fiscalization.V2;
using Daltedor.SmartCard.SecureElement;

namespace Daltedor.Core.Pos;

/// <summary>
/// Members carry explicit numbers, so each name keeps its fixed code whatever the member order.
/// </summary>
public enum ValidationCode
{
    InvalidTaxLabels = 2310,
    FieldRequired = 2800,
    FieldLengthExceeded = 2801,
    FieldLengthInvalid = 2803,
    FieldOutOfRange = 2804,
    FieldValueInvalid = 2805,
    /// <summary>
    /// An alias sharing 2805 with FieldValueInvalid: the two compare equal, and ToString on that
    /// value may return either name.
    /// </summary>
    InvalidFieldValue = FieldValueInvalid,
    InvalidDataFormat = 2806,
    ListLengthLessThanExpected = 2807,
    ListLengthExceeded = 2808,
}

public interface IPosInvoiceService
{
    /// <summary>
    /// Returns an IDisposable, so a caller holds the gate for the scope of a using block and leaves
    /// it by disposing.
    /// </summary>
    IDisposable EnterSignGate();
    List<ValidationError> Validate(PosInvoiceRequest request, string? uid = null);
    InvoicePreview Preview(PosInvoiceRequest request, string? uid = null);
    /// <summary>
    /// The PIN arrives as a char array, the same form ISePinCache.TryGet hands back.
    /// </summary>
    PosInvoiceResult CreateInvoice(PosInvoiceRequest request, char[] pin, TaxCoreCertificateInfo cert,
        string? verificationUrlPrefix, string? readerName = null, string? cultureName = null,
        string currency = "", string? originalRequestId = null);
    int ReconcilePending(ISecureElementSession session, TaxCoreCertificateInfo cert, char[]? pin = null);
}

public interface ISePinCache
{
    string? Uid { get; }
    void Set(string pin, string uid);
    bool TryGet(out char[] pin);
    void Clear();
}

public interface IPendingSignStore
{
    /// <summary>
    /// The LiteDB ObjectId returned here is the key Remove takes, and GetForUid hands it back
    /// beside each context.
    /// </summary>
    ObjectId Begin(PendingSignContext context);
    IReadOnlyList<(ObjectId Id, PendingSignContext Context)> GetForUid(string uid);
    void Remove(ObjectId id);
    int CountAll();
}

public interface IInvoiceRecoveryStore
{
    void Save(string requestId, InvoiceResultDto result);
    InvoiceResultDto? Get(string requestId);
}

public interface IV2InvoiceRecoveryStore
{
    void Save(string invoiceNumber, FiscalizationResultV2 result);
    FiscalizationResultV2? Get(string invoiceNumber);
}
