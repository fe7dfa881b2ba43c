/*
 * Carries a failed card command's status word and an optional cashier code, and turns both into
 * text. ForStatus maps a status word to a message prefixed by the operation name and, where one is
 * known, a cashier code. Advice picks the instructions by checking four status words first and
 * then falling back to the cashier code. Explain joins the message, the advice and the hex status
 * word for display.
 */
namespace Daltedor.SmartCard.SecureElement;

/// <summary>Secure Element / FRCS card-path error. Reachable past the reader/applet layer; carries the card's status word and a plain-English action for the cashier.</summary>
public sealed class SecureElementException : Exception
{
    /// <summary>The raw status word the SE returned.</summary>
    public ushort StatusWord { get; }

    /// <summary>Operator-facing error code for this failure when known; otherwise <c>null</c>. Selects the text of <see cref="Advice"/>.</summary>
    public int? PosCode { get; }

    public SecureElementException(ushort statusWord, string message, int? posCode = null) : base(message)
    {
        StatusWord = statusWord;
        PosCode = posCode;
    }

    /// <summary>What the cashier should do about this.</summary>
    public string Advice
    {
        get
        {
            // The status word takes priority over PosCode, so 0x6306 always gives the no-audit
            // text; 0x6305 has no entry of its own, so its code 2210 picks the audit text, and a
            // null or unlisted code gives the generic line.
            return StatusWord switch
            {
                0x6304 => "The invoice uses more tax categories than the card allows. Check the tax setup in the POS.",
                0x6306 => "Nothing to do: an audit confirmation arrived when no audit was running.",
                0x6308 => "The computer's date or time is outside the card's validity period. Check the Windows date, time and time zone.",
                0x63FF => "The card has reached the end of its life. Ask FRCS for a replacement card.",
                _ => PosCode switch
                {
                    1500 => "Enter the card PIN in XPOS ESDC (or from the POS).",
                    2100 => "Check the PIN and try again. Careful: the card blocks itself after too many wrong PINs.",
                    2110 => "The PIN is blocked. Contact FRCS to unblock the card or get a new one.",
                    2210 => "The card is full and must be audited. Keep the card in the reader and the computer online; it unlocks automatically once FRCS confirms the audit.",
                    2220 => "No FRCS fiscal card was found. Insert the FRCS card in the reader (chip side the right way). If a card is in, it may be the wrong card or still being inserted.",
                    2310 => "The audit confirmation does not match this card (usually an older one). Nothing to do: the app waits for the current one.",
                    _ => "If this keeps happening, press Get help in XPOS ESDC (Settings) to send the logs and open a support ticket, or go to support.vendor.example.",
                },
            };
        }
    }

    /// <summary>Full message for alerts: what happened, what to do, and the card's code (for support).</summary>
    public string Explain() => $"{Message} What to do: {Advice} (card code 0x{StatusWord:X4})";

    /// <summary>Build an exception from a response status word, with a cashier message for known codes.</summary>
    public static SecureElementException ForStatus(ushort sw, string operation)
    {
        // 6300 and 63Cx both mean a wrong PIN.
        if (sw == 0x6300 || (sw & 0xFFF0) == 0x63C0)
            return new SecureElementException(sw, $"{operation}: PIN verification failed — wrong PIN.", 2100);

        // Reached only after the wrong-PIN test, so 0x63C2 never gets here, while 0x6302 and
        // 0x6303 do and still get code 2100. An unlisted word such as 0x6985 gives the generic
        // message with no code. The (int?)null in the last arm types the tuple's second element as
        // int?, which lets the other arms use null.
        var (what, pos) = sw switch
        {
            0x6301 => ("PIN verification required before signing.", 1500),
            0x6302 => ("PIN verification failed — wrong PIN.", 2100),
            0x6303 => ("Wrong PIN size.", 2100),
            0x6304 => ("Maximum number of tax categories exceeded.", null),
            0x6305 => ("Secure Element amount limit reached; the SE is locked until an audit completes.", 2210),
            0x6306 => ("End Audit sent but there is no active audit.", null),
            0x6307 => ("Invoice fiscalization is disabled by the system.", 2210),
            0x6308 => ("Invoice date/time is outside the SE certificate validity window.", null),
            0x6310 => ("The number of allowed PIN entries has been exceeded.", 2110),
            0x63FF => ("A Secure Element counter has reached its limit; the SE must be replaced.", null),
            0x6700 => ("Wrong data length sent to the Secure Element (for End Audit: the proof-of-audit must be 256 bytes).", null),
            0x6A80 => ("Data does not match the Secure Element's expectation (proof-of-audit or tax category order id).", 2310),
            0x6882
            or 0x6A82
            or 0x6D00
            or 0x6E00 => ("Secure Element applet could not be selected on the card.", 2220),
            0x6F00 => ("APDU command data is not a valid Proof of Audit.", null),
            _ => ($"Secure Element returned status 0x{sw:X4}.", (int?)null),
        };
        // The message reads "<operation>: <text>", for example "Sign invoice: Wrong PIN size."
        // with code 2100.
        return new SecureElementException(sw, $"{operation}: {what}", pos);
    }
}
