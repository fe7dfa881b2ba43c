/*
 * Opens Secure Element sessions over PC/SC: takes the card lock, establishes a context, picks the
 * named reader or else the first reader with a card, connects to it and hands all three to a
 * PcscSecureElementSession, which releases them on Dispose. No reader holding a card gives a
 * SecureElementException with the "card not present" code (1300); a card that can't be reached, 2220.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Daltedor.Configuration;
using PCSC;

namespace Daltedor.SmartCard.SecureElement;

public sealed class PcscSecureElementService : ISecureElementService
{
    private readonly ICardAccessLock _cardLock;
    private readonly IOptions<DaltedorOptions> _options;
    private readonly ILogger<PcscSecureElementService> _logger;

    public PcscSecureElementService(ICardAccessLock cardLock, IOptions<DaltedorOptions> options, ILogger<PcscSecureElementService> logger)
    {
        _cardLock = cardLock;
        _options = options;
        _logger = logger;
    }

    public ISecureElementSession OpenSession(string? readerName = null)
    {
        IDisposable cardLock = _cardLock.Acquire();
        ISCardContext? context = null;
        ICardReader? reader = null;
        try
        {
            context = ContextFactory.Instance.Establish(SCardScope.System);
            // A call that names no reader takes the configured one, else the first reader with a card.
            readerName = string.IsNullOrWhiteSpace(readerName) ? _options.Value.ReaderName : readerName;
            string name = string.IsNullOrWhiteSpace(readerName) ? FirstReaderWithCard(context) : readerName;
            reader = context.ConnectReader(name, SCardShareMode.Shared, SCardProtocol.Any);
            return new PcscSecureElementSession(context, reader, cardLock, _logger);
        }
        catch (Exception ex)
        {
            reader?.Dispose();
            context?.Dispose();
            cardLock.Dispose();
            if (ex is SecureElementException)
            {
                throw;
            }

            _logger.LogDebug(ex, "PC/SC connect to {Reader} failed", readerName ?? "(first reader with a card)");
            throw new SecureElementException(0, $"No card could be reached in reader '{readerName ?? "(any)"}': {ex.Message}", 2220);
        }
    }

    private static string FirstReaderWithCard(ISCardContext context)
    {
        foreach (string reader in context.GetReaders() ?? [])
        {
            using SCardReaderState state = context.GetReaderStatus(reader);
            if (((state.EventState | state.CurrentState) & SCRState.Present) == SCRState.Present)
            {
                return reader;
            }
        }

        throw new SecureElementException(0, "No reader holds a card.", 1300);
    }
}
