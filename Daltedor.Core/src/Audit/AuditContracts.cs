/*
 * The TaxCore audit-submit statuses and command types (numbers on the wire and in the USB command
 * file) and the audit contracts.
 */
using System.Security.Cryptography;
using Daltedor.SmartCard.SecureElement;

namespace Daltedor.Core.Audit;

/// <summary>
/// Each member has an explicit number, so reordering or adding members leaves every name's value
/// unchanged. Only editing a number changes which status a name stands for.
/// </summary>
public enum AuditSendStatus
{
    InvoiceVerified = 0,
    InvoiceCantBeStored = 1,
    InvoiceRejected = 2,
}

/// <summary>
/// A new command type needs a number not yet in use, because a duplicate would make two names the
/// same value.
/// </summary>
public enum DaltedorCommandType
{
    SetTaxRates = 0,
    SetTimeServerUrl = 1,
    SetVerificationUrl = 2,
    ForwardSecureElementDirective = 3,
    ForwardProofOfAudit = 4,
    SetTaxCoreConfiguration = 5,
}

/// <summary>
/// PackageInvoice takes the TaxCore public key that the audit packages are encrypted with.
/// BuildProofRequest returns what SubmitProofRequestAsync takes, and CompleteAudit then receives
/// the proof as a Base64 string.
/// </summary>
public interface IAuditService
{
    AuditPackageRequest PackageInvoice(string invoiceJson, string invoiceNumber, RSA taxCorePublicKey);
    void Enqueue(AuditPackageRequest package, string environment, string uid);
    Task<int> FlushAsync(string uid, CancellationToken cancellationToken = default);
    Task<int> FlushEnvironmentAsync(string environment, CancellationToken cancellationToken = default);
    ProofOfAuditRequest BuildProofRequest(ISecureElementSession session);
    Task<bool> SubmitProofRequestAsync(ProofOfAuditRequest proof, CancellationToken cancellationToken = default);
    EndAuditOutcome CompleteAudit(ISecureElementSession session, string proofBase64);
}

public interface IAuditOrchestrator
{
    Task<AuditCycleResult> RunCycleAsync(ISecureElementSession session, string uid,
        CancellationToken cancellationToken = default);
}

public interface ILocalAuditService
{
    LocalAuditExportResult Export(ISecureElementSession session, string rootPath);
    LocalAuditImportResult Import(ISecureElementSession session, string rootPath);
}
