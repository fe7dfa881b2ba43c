/*
 * Keeps one reader connection to the card. The constructor selects the applet and reads its
 * version. Each public command then builds its bytes with SeApdu, sends them through Transmit, and
 * checks the reply with EnsureSuccess, except EndAudit, which maps known status words to an
 * outcome. Transmit adds one re-select and retry when the card reports the applet as gone, and
 * TransmitOnce folds 61 xx GET RESPONSE chains and a 6C xx resend into one response. The stored
 * Version picks the PIN byte format, and Dispose releases the reader, the context and the lock
 * handle in that order, after which Transmit throws.
 */
using Microsoft.Extensions.Logging;
using PCSC;

namespace Daltedor.SmartCard.SecureElement;

/// <summary>
/// A <see cref="ISecureElementSession"/> backed by a PC/SC card reader, exposing the SE applet over
/// raw APDUs. The applet is selected once on session creation; any call that comes back
/// with a "not selected" style status (e.g. after some external card reset) triggers a
/// fresh select and a single retry of the original APDU. Reset card state is otherwise left
/// to the factory (lock-and-reset) so the caller can own transaction-level decisions.
/// </summary>
internal sealed class PcscSecureElementSession : ISecureElementSession
{
    private readonly ISCardContext _context;
    private readonly ICardReader _reader;
    /// <summary>
    /// Handle supplied by the creator that releases the card lock; Dispose releases it last, after
    /// the reader and the context.
    /// </summary>
    private readonly IDisposable _cardLockRelease;
    private readonly ILogger _logger;
    /// <summary>
    /// Set by Dispose; Transmit checks it so no command reaches a released reader, and Dispose uses
    /// it to run its teardown only once.
    /// </summary>
    private bool _disposed;

    /// <summary>
    /// Set once in the constructor and never changed; it is default 0.0.0 when GET VERSION fails or
    /// returns fewer than 12 bytes, which makes both UsesAsciiHexPin and SupportsCrc false.
    /// </summary>
    public SeVersion Version { get; }

    public PcscSecureElementSession(
        ISCardContext context,
        ICardReader reader,
        IDisposable cardLockRelease,
        ILogger logger)
    {
        _context = context;
        _reader = reader;
        _cardLockRelease = cardLockRelease;
        _logger = logger;

        // Select the applet; afterward GET VERSION tells us which CRC/PIN flavour to speak.
        Transmit(SeApdu.SelectSecureElementApplet())
            .EnsureSuccess("Select SE applet");
        // The status is checked here rather than through EnsureSuccess, so a card that rejects GET
        // VERSION still yields a session, and the 12-byte floor matches what SeVersion.Parse
        // demands.
        var verResp = Transmit(SeApdu.GetVersion());
        Version = verResp.StatusWord == 0x9000 && verResp.Data.Length >= 12
            ? SeVersion.Parse(verResp.Data)
            : default; // older firmware might not answer GET VERSION; treat as legacy 0.0.0
        _logger.LogDebug("Secure Element applet version {Version}", Version);
    }

    /// <summary>Remaining wrong-PIN attempts before the SE PIN locks; 0 if the card returns no data.</summary>
    public int GetPinTriesLeft()
    {
        var reply = Transmit(SeApdu.GetPinTriesLeft()).EnsureSuccess("Get PIN tries left");
        // Only the first data byte is read, so a reply whose data starts with 03 gives 3.
        return reply.Data.Length == 0 ? 0 : reply.Data[0];
    }

    /// <summary>PIN value is derived by the caller; this class only knows the 4-digit SE-PIN.</summary>
    public void VerifyPin(ReadOnlySpan<char> pin)
    {
        // SeApdu.VerifyPin rejects anything but four digits before anything is sent; for example
        // "1234" goes out as 31 32 33 34 from version 3.2.2 on and as 01 02 03 04 below it.
        var apdu = SeApdu.VerifyPin(pin, Version.UsesAsciiHexPin);
        Transmit(apdu).EnsureSuccess("Verify PIN");
    }

    public byte[] ExportCertificate()
    {
        var resp = Transmit(SeApdu.ExportCertificate());
        resp = resp.EnsureSuccess("Export certificate");
        return resp.Data;
    }

    public byte[] ExportTaxCorePublicKey()
    {
        var resp = Transmit(SeApdu.ExportTaxCorePublicKey());
        resp = resp.EnsureSuccess("Export TaxCore public key");
        return resp.Data;
    }

    public AmountStatus GetAmountStatus()
    {
        var resp = Transmit(SeApdu.AmountStatus());
        resp = resp.EnsureSuccess("Amount status");
        return AmountStatus.Parse(resp.Data);
    }

    public CertParams GetCertParams()
    {
        var resp = Transmit(SeApdu.GetCertParams());
        resp = resp.EnsureSuccess("Get CertParams");
        return CertParams.Parse(resp.Data);
    }

    public byte[] SignInvoice(byte[] commandData)
    {
        var resp = Transmit(SeApdu.SignInvoice(commandData));
        resp = resp.EnsureSuccess("Sign invoice");
        return resp.Data;
    }

    public byte[] GetLastSignedInvoice()
    {
        var resp = Transmit(SeApdu.GetLastSignedInvoice());
        resp = resp.EnsureSuccess("Get last signed invoice");
        return resp.Data;
    }

    public byte[] StartAudit()
    {
        var resp = Transmit(SeApdu.StartAudit());
        resp = resp.EnsureSuccess("Start audit");
        return resp.Data;
    }

    /// <summary>
    /// The status word is inspected directly rather than through EnsureSuccess, so only the
    /// length-error families throw and every other non-9000 answer becomes an outcome the caller
    /// can act on.
    /// </summary>
    public EndAuditOutcome EndAudit(byte[] proofOfAudit256)
    {
        var resp = Transmit(SeApdu.EndAudit(proofOfAudit256));
        if (resp.StatusWord == 0x9000)
        {
            return EndAuditOutcome.Applied;
        }

        // A card's "no audit running" answer is not a protocol error: the audit was already
        // applied, e.g. from a USB import. The caller treats this as success-by-outcome.
        if (resp.StatusWord == 0x6306)
        {
            _logger.LogInformation("Audit confirmation from FRCS was already applied (the card has no audit open, e.g. it was applied from a USB import). Nothing to do.");
            return EndAuditOutcome.NoAuditRunning;
        }

        // 67 xx (wrong length) and 6C xx (wrong Le) mean the command itself was malformed.
        if (resp.Sw1 == 0x67 || resp.Sw1 == 0x6C)
        {
            throw new SecureElementException(
                resp.StatusWord,
                $"End audit failed (SW 0x{resp.StatusWord:X4}).");
        }

        // Any other status means the card did NOT accept the confirmation — most commonly it is
        // a confirmation of an OLDER audit, which a newer audit has staled. That is expected, not
        // an error: the app keeps it and the flow waits for the matching one.
        // A refusal such as 0x6A80 ends here as Superseded, with a warning log and no exception.
        _logger.LogWarning("The card refused an audit confirmation from FRCS (card code 0x{Sw:X4}); it was for an older audit. Nothing to do: the app waits for the current one.",
            resp.StatusWord);
        return EndAuditOutcome.Superseded;
    }

    public byte[] ExportAuditData()
    {
        var resp = Transmit(SeApdu.ExportAuditData());
        resp = resp.EnsureSuccess("Export audit data");
        return resp.Data;
    }

    public void ForwardDirective(byte[] directive512)
    {
        // SeApdu.ForwardDirective throws ArgumentException unless the directive is exactly 512
        // bytes, before anything is sent; the checked response is not returned.
        var resp = Transmit(SeApdu.ForwardDirective(directive512));
        resp.EnsureSuccess("Forward directive");
    }

    /// <summary>Send an APDU and return the response. If we get a status saying the applet is not
    /// selected (the card was deselected since our last command), re-select the applet once and retry.
    /// <para/>
    /// SELECT (INS=0xA4) itself is exempt from the retry.</summary>
    public ApduResponse Transmit(byte[] apdu)
    {
        // Checked before any I/O, so a disposed session throws ObjectDisposedException instead of
        // reaching a released reader.
        ObjectDisposedException.ThrowIf(_disposed, this);

        var first = TransmitOnce(apdu);
        // Byte 1 of an APDU is INS; a SELECT is returned as is, so its own not-found status is
        // never retried.
        var isSelect = apdu != null && apdu.Length >= 2 && apdu[1] == 0xA4;
        if (!IsDeselected(first.StatusWord) || isSelect)
        {
            return first;
        }

        // Single re-select + retry.
        _logger.LogDebug("SE applet deselected (SW 0x{Sw:X4}); re-selecting and retrying once.", first.StatusWord);
        // The re-select reply is not checked, and whatever the retry returns is handed back even
        // if it is again a deselected status, so one call makes at most three transmits plus any
        // GET RESPONSE exchanges.
        TransmitOnce(SeApdu.SelectSecureElementApplet());
        return TransmitOnce(apdu);
    }

    /// <summary>
    /// These four words are also the ones SecureElementException.ForStatus maps to cashier code
    /// 2220 (no card found).
    /// </summary>
    private static bool IsDeselected(ushort sw) => sw is 0x6882 // Secure messaging not supported
        or 0x6A82   // File or application not found
        or 0x6D00   // Instruction not supported
        or 0x6E00;  // Class not supported

    /// <summary>
    /// Returns one logical response: the reader's reply with any 61 xx chain appended and at most
    /// one 6C xx resend applied.
    /// </summary>
    private ApduResponse TransmitOnce(byte[] apdu)
    {
        // 64 KiB receive buffer: room for the largest extended-length response.
        var rx = new byte[65536];
        // The reader writes into rx and returns the byte count; only that prefix is parsed, and
        // the same buffer is reused for every exchange below.
        var rxLen = _reader.Transmit(apdu, rx);
        var resp = ApduResponse.FromRaw(rx.AsSpan(0, rxLen));

        // Transparent 61 xx → GET RESPONSE handling: SE applet splits oversized responses
        // into chunks where each non-final chunk's SW1 = 0x61 carries the next chunk's
        // byte count in SW2. Issue C0 00 00 Le=SW2 and concatenate.
        while (resp.Sw1 == 0x61)
        {
            // For example, a first reply ending 61 80 sends 00 C0 00 00 80; if that returns 128
            // bytes and 90 00, the loop ends with both data parts joined and status 9000.
            var getResponse = new byte[] { 0x00, 0xC0, 0x00, 0x00, resp.Sw2 };
            rxLen = _reader.Transmit(getResponse, rx);
            var part = ApduResponse.FromRaw(rx.AsSpan(0, rxLen));
            var combined = new byte[resp.Data.Length + part.Data.Length];
            resp.Data.CopyTo(combined, 0);
            part.Data.CopyTo(combined, resp.Data.Length);
            // The status always comes from the latest chunk, so the loop stops at the first status
            // whose SW1 is not 0x61.
            resp = new ApduResponse(combined, part.StatusWord);
        }

        // 6C xx = wrong Le; resend with the correct Le in SW2.
        if (resp.Sw1 == 0x6C && apdu.Length > 0)
        {
            // The clone leaves the caller's array unchanged; only its last byte becomes SW2, so a
            // 6C 10 reply resends the command ending in 10, and that resend's reply is not chained
            // further.
            var retry = (byte[])apdu.Clone();
            retry[retry.Length - 1] = resp.Sw2;
            rxLen = _reader.Transmit(retry, rx);
            resp = ApduResponse.FromRaw(rx.AsSpan(0, rxLen));
        }

        return resp;
    }

    public void Dispose()
    {
        // The flag is set before teardown, so repeat calls return at once and a throwing release
        // still leaves the session disposed.
        if (_disposed) return;
        _disposed = true;
        // Each release is guarded on its own, so a failure in one still lets the later ones run.
        try { _reader.Dispose(); } catch { /* swallow — best-effort teardown */ }
        try { _context.Dispose(); } catch { /* swallow — best-effort teardown */ }
        try { _cardLockRelease.Dispose(); } catch { /* swallow — best-effort teardown */ }
    }
}
