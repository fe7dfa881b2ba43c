namespace Daltedor.SmartCard.SecureElement;

/// <summary>
/// A single secure element session.
/// </summary>
public interface ISecureElementSession : IDisposable
{
    /// <summary>Command set version of the element.</summary>
    SeVersion Version { get; }

    /// <summary>Remaining PIN verification attempts.</summary>
    int GetPinTriesLeft();

    /// <summary>
    /// Verifies the PIN.
    /// </summary>
    void VerifyPin(ReadOnlySpan<char> pin);

    /// <summary>X.509 certificate (DER).</summary>
    byte[] ExportCertificate();

    /// <summary>TaxCore public key.</summary>
    byte[] ExportTaxCorePublicKey();

    /// <summary>Consumed sales+refunds amounts and their limit in the secure element.</summary>
    AmountStatus GetAmountStatus();

    /// <summary>Certificate parameters.</summary>
    CertParams GetCertParams();

    /// <summary>
    /// Signs the invoice command data.
    /// </summary>
    byte[] SignInvoice(byte[] commandData);

    /// <summary>
    /// Returns the last signed invoice.
    /// </summary>
    byte[] GetLastSignedInvoice();

    /// <summary>
    /// Starts an audit.
    /// </summary>
    byte[] StartAudit();

    /// <summary>
    /// Ends an audit with the given proof of audit.
    /// </summary>
    EndAuditOutcome EndAudit(byte[] proofOfAudit256);

    /// <summary>
    /// Reads the audit data.
    /// </summary>
    byte[] ExportAuditData();

    /// <summary>
    /// Forwards a directive to the element.
    /// </summary>
    void ForwardDirective(byte[] directive512);

    /// <summary>Sends a raw APDU.</summary>
    ApduResponse Transmit(byte[] apdu);
}
