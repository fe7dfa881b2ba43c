/*
 * Composes command APDUs as fresh byte arrays for the SE applet and the PKI applet. Fixed commands
 * are literal arrays. Commands with data get an extended length header, and the optional CRC-32
 * trailer also switches P1/P2 from 04/00 to 01/02. Input limits are enforced while building: a
 * four-digit SE PIN, a 256-byte proof of audit and a 512-byte directive, each otherwise raising
 * ArgumentException.
 */
using System.Buffers.Binary;

namespace Daltedor.SmartCard.SecureElement;

/// <summary>
/// APDU builders for the Secure Element (SE) applet and the PKI fallback applet.
/// <para/>
/// SE commands use CLA <c>0x88</c> and extended-length encoding (a zero byte followed by a
/// big-endian 16-bit Lc); PKI applet commands use CLA <c>0x00</c>. Where requested, the command
/// data carries a CRC-32 (ISO-HDLC — see <see cref="Crc32IsoHdlc"/>) trailer.
///
/// Builders only compose bytes; no I/O lives here. The session layer
/// (<see cref="PcscSecureElementSession"/>) handles transmit and 0x61 GET RESPONSE chaining.
/// </summary>
public static class SeApdu
{
    /// <summary>Secure-Element applet AID.</summary>
    public static readonly byte[] SecureElementAid = Convert.FromHexString("A000000748464A492D546178436F7265");

    /// <summary>PKI-fallback applet AID. Used by <see cref="SelectPkiApplet"/>.</summary>
    public static readonly byte[] PkiAppletAid = Convert.FromHexString("A000000397");

    /// <summary>
    /// Class byte for SE applet commands; SELECT and the PKI commands use ClaIso.
    /// </summary>
    private const byte ClaSe = 0x88;
    private const byte ClaIso = 0x00;

    // -------------------------------------- APPLET SELECTION --------------------------------------

    /// <summary>SELECT (ISO-7816 CLA=00, INS=A4, P1=04, P2=00) with the SE applet AID.</summary>
    public static byte[] SelectSecureElementApplet()
    {
        return SelectByAid(SecureElementAid);
    }

    /// <summary>SELECT with the PKI applet AID. Used as fallback when the SE applet AID is rejected.</summary>
    public static byte[] SelectPkiApplet()
    {
        return SelectByAid(PkiAppletAid);
    }

    private static byte[] SelectByAid(byte[] aid)
    {
        // Header CLA INS P1 P2 Lc followed by the AID with no Le, so a 5-byte AID gives a 10-byte
        // array.
        var apdu = new byte[5 + aid.Length];
        apdu[0] = ClaIso;
        apdu[1] = 0xA4;
        // P1 0x04 is the ISO 7816-4 select-by-name mode, which matches an AID.
        apdu[2] = 0x04;
        apdu[3] = 0x00;
        apdu[4] = (byte)aid.Length;
        aid.CopyTo(apdu, 5);
        return apdu;
    }

    // -------------------------------------- PKI FALLBACK --------------------------------------

    /// <summary>PKI applet GET CERTIFICATE (CLA=0x00, INS=0xCB, P1=0xA0, P2=0x10, Lc=0x07).
    /// Returns the DER-encoded certificate.</summary>
    public static byte[] GetPkiCertificate() => new byte[]
    {
        ClaIso, 0xCB, 0xA0, 0x10, 0x07, 0x5C, 0x00, 0x02, 0xDF, 0x02, 0x04, 0x00,
    };

    /// <summary>PKI applet VERIFY PIN (CLA=00, INS=0x20, P1=0x00, P2=0x80, ASCII digits).
    /// P2=0x80 is the PIN reference.</summary>
    public static byte[] VerifyPkiPin(ReadOnlySpan<byte> pin)
    {
        // Short one-byte Lc; the PIN bytes are copied as given, with no length or digit check,
        // unlike the SE VerifyPin.
        var apdu = new byte[5 + pin.Length];
        apdu[0] = ClaIso;
        apdu[1] = 0x20;
        apdu[2] = 0x00;
        apdu[3] = 0x80;
        apdu[4] = (byte)pin.Length;
        pin.CopyTo(apdu.AsSpan(5));
        return apdu;
    }

    /// <summary>SE applet GET VERSION (CLA=0x88, INS=0x08). Response is 12 bytes (three big-endian
    /// u32: major, minor, patch); use <see cref="SeVersion.Parse"/> to decode and <see
    /// cref="SeVersion.SupportsCrc"/> to decide whether subsequent commands need the CRC32
    /// (CRC-32/ISO-HDLC) trailer.</summary>
    public static byte[] GetVersion() => new byte[] { ClaSe, 0x08, 0x00, 0x00, 0x00 };

    // -------------------------------------- VERIFY PIN --------------------------------------

    /// <summary>SE applet VERIFY PIN (CLA=0x88, INS=0x11, P1=0x00, P2=0x00, Lc=0x04). The four digits
    /// are sent as ASCII bytes when <paramref name="asciiHexFormat"/> is set, otherwise as their
    /// numeric values, one digit per byte.</summary>
    public static byte[] VerifyPin(ReadOnlySpan<char> pin, bool asciiHexFormat = true)
    {
        // Length is checked before the digits, so "12a" fails with the length message and "12a4"
        // with the numeric one.
        if (pin.Length != 4) throw new ArgumentException("SE PIN must be exactly 4 digits.", nameof(pin));
        var body = new byte[4];
        for (var i = 0; i < 4; i++)
        {
            if (pin[i] < '0' || pin[i] > '9') throw new ArgumentException("SE PIN must be numeric.", nameof(pin));
            // For '7' the ASCII form stores 0x37 and the other form stores 0x07.
            body[i] = asciiHexFormat ? (byte)pin[i] : (byte)(pin[i] - '0');
        }
        // Always 9 bytes: 88 11 00 00, Lc 04 and the four PIN bytes with no Le; for example "1234"
        // in ASCII gives 88 11 00 00 04 31 32 33 34.
        var apdu = new byte[9];
        apdu[0] = ClaSe;
        apdu[1] = 0x11;
        apdu[2] = 0x00;
        apdu[3] = 0x00;
        apdu[4] = 0x04;
        body.CopyTo(apdu, 5);
        return apdu;
    }

    /// <summary>SE applet GET_PIN_TRIES_LEFT (CLA=0x88, INS=0x16, P1=0x04). Returns a 1-byte response
    /// containing the remaining wrong-PIN attempts before the SE PIN locks.</summary>
    public static byte[] GetPinTriesLeft() => new byte[] { ClaSe, 0x16, 0x04, 0x00, 0x00 };

    // -------------------------------------- CERTPARAMS -------------------------------
    //
    // SE applet GET CERTPARAMS (CLA=0x88, INS=0x33, P1=0x00, P2=0x00) returns the cert
    // metadata: 8B UID + 8B not_before_ms + 8B not_after_ms (24 bytes total).

    /// <summary>SE applet GET CERTPARAMS. Returns 24 bytes: 8B UID + 8B notBefore_ms (BE) +
    /// 8B notAfter_ms (BE). See <see cref="CertParams.Parse"/> for the layout.</summary>
    public static byte[] GetCertParams() => new byte[] { ClaSe, 0x33, 0x00, 0x00, 0x00 };

    // -------------------------------------- EXPORT --------------------------------------

    /// <summary>GET CERTIFICATE (CLA=0x88, INS=0x04, P1=0x04, P2=0x00, Le=0x000000).
    /// Returns the SE applet's X.509 cert in DER.</summary>
    public static byte[] ExportCertificate() => Case2Extended(0x04);

    /// <summary>GET TAX CORE PUBLIC KEY (CLA=0x88, INS=0x07, P1=0x04, P2=0x00). Returns the
    /// TaxCore public key.</summary>
    public static byte[] ExportTaxCorePublicKey() => Case2Extended(0x07);

    /// <summary>AMOUNT STATUS (CLA=0x88, INS=0x14, P1=0x04, P2=0x00, short Le=0x00). Returns the
    /// SE applet's amount-limit state.</summary>
    public static byte[] AmountStatus() => new byte[] { ClaSe, 0x14, 0x04, 0x00, 0x00 };

    /// <summary>GET LAST SIGNED INVOICE (CLA=0x88, INS=0x15). P1=0x04, P2=0x00 by default;
    /// P1=0x01, P2=0x02 for the CRC variant.</summary>
    public static byte[] GetLastSignedInvoice(bool withCrc = false)
        => withCrc ? Case2ExtendedP(0x15, 1, 2) : Case2Extended(0x15);

    /// <summary>READ AUDIT DATA (CLA=0x88, INS=0x12). P1=0x04, P2=0x00 by default;
    /// P1=0x01, P2=0x02 for the CRC variant.</summary>
    public static byte[] ExportAuditData(bool withCrc = false)
        => withCrc ? Case2ExtendedP(0x12, 1, 2) : Case2Extended(0x12);

    /// <summary>START AUDIT (CLA=0x88, INS=0x21). P1=0x04, P2=0x00 by default;
    /// P1=0x01, P2=0x02 for the CRC variant.</summary>
    public static byte[] StartAudit(bool withCrc = false)
        => withCrc ? Case2ExtendedP(0x21, 1, 2) : Case2Extended(0x21);

    /// <summary>SIGN TAX INVOICE (CLA=0x88, INS=0x13). The command data follows an extended Lc and is
    /// closed by an extended Le of <c>00 00</c>. Without CRC: P1=0x04, P2=0x00; with CRC the data
    /// carries a 4-byte CRC-32 (ISO-HDLC) trailer and P1=0x01, P2=0x02.</summary>
    public static byte[] SignInvoice(ReadOnlySpan<byte> commandData, bool withCrc = false)
    {
        // The CRC covers the command data only and is appended after it, so Lc counts it as well:
        // 100 data bytes become a 104-byte body.
        var body = withCrc ? Append(commandData, Crc32IsoHdlc.ComputeBytes(commandData)) : commandData.ToArray();
        byte p1 = withCrc ? (byte)0x01 : (byte)0x04;
        byte p2 = withCrc ? (byte)0x02 : (byte)0x00;
        // 7 header bytes (CLA INS P1 P2 00 Lc-hi Lc-lo), then the body, then a 2-byte extended Le;
        // for example a 300-byte body gives Lc 01 2C and a 309-byte APDU.
        var apdu = new byte[7 + body.Length + 2];
        apdu[0] = ClaSe;
        apdu[1] = 0x13;
        apdu[2] = p1;
        apdu[3] = p2;
        apdu[4] = 0x00;
        // Lc holds the body length big-endian in two bytes, covering 0 to 65535.
        apdu[5] = (byte)(body.Length >> 8);
        apdu[6] = (byte)(body.Length & 0xFF);
        body.CopyTo(apdu, 7);
        apdu[apdu.Length - 2] = 0x00;
        apdu[apdu.Length - 1] = 0x00;
        return apdu;
    }

    /// <summary>END AUDIT (CLA=0x88, INS=0x20). The host sends the 256-byte Proof-of-Audit blob.
    /// P1=0x04, P2=0x00 by default; with CRC the blob carries a CRC-32 (ISO-HDLC) trailer and
    /// P1=0x01, P2=0x02.</summary>
    public static byte[] EndAudit(ReadOnlySpan<byte> proofOfAudit256, bool withCrc = false)
    {
        // Checked before encoding; with CRC the sent body is 260 bytes, so Lc is 01 04.
        if (proofOfAudit256.Length != 256) throw new ArgumentException("End Audit payload must be 256 bytes.", nameof(proofOfAudit256));
        return Case3Extended(0x20, proofOfAudit256, withCrc);
    }

    /// <summary>FORWARD DIRECTIVE (CLA=0x88, INS=0x40). The host sends the 512-byte directive.
    /// P1=0x04, P2=0x00 by default; with CRC the directive carries a CRC-32 (ISO-HDLC) trailer and
    /// P1=0x01, P2=0x02.</summary>
    public static byte[] ForwardDirective(ReadOnlySpan<byte> directive512, bool withCrc = false)
    {
        // Checked before encoding; with CRC the sent body is 516 bytes, so Lc is 02 04.
        if (directive512.Length != 512) throw new ArgumentException("Forward Directive payload must be 512 bytes.", nameof(directive512));
        return Case3Extended(0x40, directive512, withCrc);
    }

    // ----------------- Length encoders -----------------

    /// <summary>"Case 2" extended command (CLA INS P1 P2 Le=0x000000) —
    /// used by the export / audit-read commands.</summary>
    private static byte[] Case2Extended(byte ins) => Case2ExtendedP(ins, 0x04, 0x00);
    /// <summary>
    /// Seven bytes: the header, then 00 00 00 as an extended Le of zero, which ISO 7816-4 reads as
    /// up to 65536 bytes; Case2Extended fixes P1/P2 at 04/00 and the CRC variants pass 01/02.
    /// </summary>
    private static byte[] Case2ExtendedP(byte ins, byte p1, byte p2) => new byte[]
    {
        ClaSe, ins, p1, p2, 0x00, 0x00, 0x00,
    };

    /// <summary>"Case 3" extended command (CLA INS P1 P2 00 Lc-hi Lc-lo DATA). With
    /// <paramref name="withCrc"/> the data gets a CRC-32 (ISO-HDLC) trailer and P1/P2 are
    /// 0x01/0x02; otherwise 0x04/0x00.</summary>
    private static byte[] Case3Extended(byte ins, ReadOnlySpan<byte> data, bool withCrc)
    {
        // Same layout as SignInvoice but with no trailing Le; for example 256 bytes without CRC
        // give 88 20 04 00 00 01 00 followed by the data, 263 bytes in all.
        var body = withCrc ? Append(data, Crc32IsoHdlc.ComputeBytes(data)) : data.ToArray();
        byte p1 = withCrc ? (byte)0x01 : (byte)0x04;
        byte p2 = withCrc ? (byte)0x02 : (byte)0x00;
        var buf = new byte[7 + body.Length];
        buf[0] = ClaSe;
        buf[1] = ins;
        buf[2] = p1;
        buf[3] = p2;
        buf[4] = 0x00;
        buf[5] = (byte)(body.Length >> 8);
        buf[6] = (byte)(body.Length & 0xFF);
        body.CopyTo(buf, 7);
        return buf;
    }

    /// <summary>
    /// Joins a and b into a new array; in this class it only attaches the CRC trailer.
    /// </summary>
    private static byte[] Append(ReadOnlySpan<byte> a, ReadOnlySpan<byte> b)
    {
        var r = new byte[a.Length + b.Length];
        a.CopyTo(r);
        b.CopyTo(r.AsSpan(a.Length));
        return r;
    }
}
