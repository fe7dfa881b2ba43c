/*
 * Stands in for the pcsc-sharp library (namespace PCSC): only the members Daltedor.SmartCard calls.
 * The system context knows one reader, named in stubs/PCSC/card.json, and that reader holds the
 * stand-in secure-element card of StandInCard.cs while its key and certificate (stubs/certs) exist.
 */
namespace PCSC;

public enum SCardScope { User = 0, Terminal = 1, System = 2 }

public enum SCardShareMode { Exclusive = 1, Shared = 2, Direct = 3 }

[Flags]
public enum SCardProtocol { Unset = 0, T0 = 1, T1 = 2, Raw = 4, Any = T0 | T1 }

[Flags]
public enum SCRState
{
    Unaware = 0x0000,
    Ignore = 0x0001,
    Changed = 0x0002,
    Unknown = 0x0004,
    Unavailable = 0x0008,
    Empty = 0x0010,
    Present = 0x0020,
    AtrMatch = 0x0040,
    Exclusive = 0x0080,
    InUse = 0x0100,
    Mute = 0x0200,
    Unpowered = 0x0400,
}

/// <summary>
/// The library's exception also carries the PC/SC error code; this one carries only a message.
/// </summary>
public sealed class PCSCException : Exception
{
    public PCSCException(string message) : base(message) { }
}

public interface ISCardContext : IDisposable
{
    string[] GetReaders();

    SCardReaderState GetReaderStatus(string readerName);

    ICardReader ConnectReader(string readerName, SCardShareMode mode, SCardProtocol preferredProtocol);
}

public interface ICardReader : IDisposable
{
    string ReaderName { get; }

    int Transmit(byte[] sendBuffer, byte[] receiveBuffer);
}

public sealed class SCardReaderState : IDisposable
{
    public string ReaderName { get; init; } = string.Empty;
    public SCRState CurrentState { get; init; }
    public SCRState EventState { get; init; }
    public byte[]? Atr { get; init; }

    public void Dispose() { }
}

public sealed class ContextFactory
{
    public static ContextFactory Instance { get; } = new();

    /// <summary>
    /// The scope argument is ignored and no PC/SC service is contacted; the new context reads the
    /// card settings once, when it is created.
    /// </summary>
    public ISCardContext Establish(SCardScope scope) => new SCardContext();
}

internal sealed class SCardContext : ISCardContext
{
    private readonly StandInCard.Settings? _card = StandInCard.Settings.Find();
    private bool _disposed;

    public string[] GetReaders()
    {
        ObjectDisposedException.ThrowIf(_disposed, this);
        return _card is null ? [] : [_card.Reader];
    }

    public SCardReaderState GetReaderStatus(string readerName)
    {
        CheckReader(readerName);
        bool present = _card!.CardInserted;
        return new SCardReaderState
        {
            ReaderName = readerName,
            CurrentState = present ? SCRState.Present : SCRState.Empty,
            EventState = present ? SCRState.Present : SCRState.Empty,
            Atr = present ? (byte[])StandInCard.Atr.Clone() : [],
        };
    }

    /// <summary>
    /// Share mode and protocol are ignored, so an exclusive connection does not lock out others,
    /// and each connection gets a new card object whose selection and PIN state start over.
    /// </summary>
    public ICardReader ConnectReader(string readerName, SCardShareMode mode, SCardProtocol preferredProtocol)
    {
        CheckReader(readerName);
        if (!_card!.CardInserted) throw new PCSCException($"No card in reader '{readerName}'.");
        return new CardReader(readerName, new StandInCard(_card));
    }

    private void CheckReader(string readerName)
    {
        ObjectDisposedException.ThrowIf(_disposed, this);
        if (_card is null || !string.Equals(readerName, _card.Reader, StringComparison.Ordinal))
            throw new PCSCException($"Unknown reader '{readerName}'.");
    }

    /// <summary>
    /// Only marks the context disposed; nothing is released, unlike the library, which releases the
    /// PC/SC context.
    /// </summary>
    public void Dispose() => _disposed = true;
}

internal sealed class CardReader : ICardReader
{
    private readonly StandInCard _card;
    private bool _disposed;

    public CardReader(string readerName, StandInCard card)
    {
        ReaderName = readerName;
        _card = card;
    }

    public string ReaderName { get; }

    public int Transmit(byte[] sendBuffer, byte[] receiveBuffer)
    {
        ObjectDisposedException.ThrowIf(_disposed, this);
        byte[] reply = _card.Process(sendBuffer);
        if (reply.Length > receiveBuffer.Length) throw new PCSCException("Receive buffer too small.");
        reply.CopyTo(receiveBuffer, 0);
        return reply.Length;
    }

    public void Dispose() => _disposed = true;
}
