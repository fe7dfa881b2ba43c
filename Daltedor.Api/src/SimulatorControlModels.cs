/*
 * Holds the wire shapes the API layer binds and returns, kept apart from the core types they map
 * to. LegacyStatusResponseDto is a mutable class whose strings and lists start empty, while the
 * request types are immutable records. SignInvoiceDto.ToRequest is the one conversion: it copies
 * the scalar fields across and uses DateTime.UtcNow when no timestamp was sent. It also turns a
 * missing TaxItems list into an empty one and maps each entry to InvoiceTaxItem in order, so the
 * core request never gets a null list. The Pin on SignInvoiceDto is not carried into the core
 * request.
 */
using Daltedor.Api;
using Daltedor.Core.Fiscalization;
using Daltedor.Core.Journal;

namespace Daltedor.Api
{
    /// <summary>
    /// Legacy response for <c>GET /v1/status</c>.
    /// </summary>
    internal sealed class LegacyStatusResponseDto
    {
        public bool IsPinRequired { get; set; }
        public bool AuditRequired { get; set; }
        /// <summary>
        /// Strings here default to empty, so a property the handler never sets serializes as an
        /// empty string rather than null.
        /// </summary>
        public string LastInvoiceNumber { get; set; } = string.Empty;
        /// <summary>
        /// Left uninitialized, so if never assigned it holds DateTime.MinValue.
        /// </summary>
        public DateTime DT { get; set; }
        public string ProtocolVersion { get; set; } = string.Empty;
        public string SecureElementVersion { get; set; } = string.Empty;
        public string HardwareVersion { get; set; } = string.Empty;
        public string SoftwareVersion { get; set; } = string.Empty;
        public string DeviceSerialNumber { get; set; } = string.Empty;
        public string Make { get; set; } = string.Empty;
        public string Model { get; set; } = string.Empty;
        /// <summary>
        /// Both lists start empty, so unset values serialize as empty arrays instead of null.
        /// </summary>
        public List<string> MSSC { get; set; } = new();
        public List<string> GSC { get; set; } = new();
    }

    /// <summary>
    /// Request payload for <c>POST /v1/journal/render</c>.
    /// </summary>
    internal sealed record JournalRenderRequest(JournalModel Model, string? QrCodeBase64 = null);

    /// <summary>
    /// Tax line-item embedded in <see cref="SignInvoiceDto"/>. Mirrors the
    /// domain <see cref="InvoiceTaxItem"/>.
    /// </summary>
    internal sealed record TaxItemDto(int CategoryOrderId, decimal Amount);

    /// <summary>
    /// Request payload for <c>POST /v1/invoices/sign</c>.
    /// </summary>
    internal sealed record SignInvoiceDto(
        string Tin,
        DaltedorInvoiceType InvoiceType,
        DaltedorTransactionType TransactionType,
        decimal TotalAmount,
        DateTime? DaltedorDateTimeUtc = null,
        string? BuyerId = null,
        List<TaxItemDto>? TaxItems = null,
        string? Pin = null)
    {
        /// <summary>
        /// Project the DTO into the domain <see cref="SignInvoiceRequest"/>.
        /// Defaults <c>DaltedorDateTimeUtc</c> to <see cref="DateTime.UtcNow"/> when omitted.
        /// </summary>
        public SignInvoiceRequest ToRequest() => new()
        {
            DaltedorDateTimeUtc = DaltedorDateTimeUtc ?? DateTime.UtcNow,
            Tin = Tin,
            BuyerId = BuyerId,
            InvoiceType = InvoiceType,
            TransactionType = TransactionType,
            TotalAmount = TotalAmount,
            TaxItems = (TaxItems ?? new List<TaxItemDto>())
                .Select(t => new InvoiceTaxItem(t.CategoryOrderId, t.Amount))
                .ToList(),
        };
    }
}
