/*
 * Reports card readers and whether a card is inserted, with each call opening its own system-scope
 * PC/SC context and disposing it before returning. Failures never reach the caller: they are
 * logged at debug level and turned into an empty list or false. As a result, "no readers" and
 * "PC/SC unavailable" look the same.
 */
using Microsoft.Extensions.Logging;
using PCSC;

namespace Daltedor.SmartCard;

/// <summary>Enumerates card readers and token presence via winscard (PC/SC).</summary>
public sealed class PcscSmartCardService : ISmartCardService
{
    private readonly ILogger<PcscSmartCardService> _logger;

    public PcscSmartCardService(ILogger<PcscSmartCardService> logger) => _logger = logger;

    public IReadOnlyList<string> ListReaders()
    {
        try
        {
            using ISCardContext context = ContextFactory.Instance.Establish(SCardScope.System);
            string[] readers = context.GetReaders();
            // A null or empty reader array becomes an empty list.
            return readers is { Length: > 0 } ? readers : [];
        }
        catch (Exception ex)
        {
            _logger.LogDebug(ex, "PC/SC reader enumeration failed");
            return [];
        }
    }

    public IReadOnlyList<SmartCardInfo> DiscoverCards()
    {
        var result = new List<SmartCardInfo>();
        try
        {
            using ISCardContext context = ContextFactory.Instance.Establish(SCardScope.System);
            string[] readers = context.GetReaders() ?? [];
            foreach (string reader in readers)
            {
                // BuildInfo catches its own errors, so one unreadable reader yields a not-present
                // entry instead of ending the loop.
                result.Add(BuildInfo(context, reader));
            }
        }
        catch (Exception ex)
        {
            _logger.LogDebug(ex, "PC/SC card discovery failed");
        }

        return result;
    }

    public bool IsCardPresent(string readerName)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(readerName);
        try
        {
            using ISCardContext context = ContextFactory.Instance.Establish(SCardScope.System);
            using SCardReaderState state = context.GetReaderStatus(readerName);
            return IsPresent(state);
        }
        catch (Exception ex)
        {
            _logger.LogDebug(ex, "PC/SC presence check failed for {Reader}", readerName);
            return false;
        }
    }

    private static SmartCardInfo BuildInfo(ISCardContext ctx, string reader)
    {
        try
        {
            using SCardReaderState state = ctx.GetReaderStatus(reader);
            bool present = IsPresent(state);
            byte[]? atr = state.Atr;
            // The ATR is reported only for a present card, as uppercase hex; bytes 0x0A, 0xFF
            // become "0AFF".
            return new SmartCardInfo
            {
                ReaderName = reader,
                CardPresent = present,
                Atr = present && atr is { Length: > 0 } ? Convert.ToHexString(atr) : null
            };
        }
        catch
        {
            return new SmartCardInfo { ReaderName = reader, CardPresent = false };
        }
    }

    private static bool IsPresent(SCardReaderState state)
    {
        // A card counts as present if either the last event state or the current state has the
        // Present flag. Failing that, any reported ATR is taken as presence.
        if (((state.EventState | state.CurrentState) & SCRState.Present) == SCRState.Present)
        {
            return true;
        }

        // Otherwise treat a reported ATR as a present card.
        byte[]? atr = state.Atr;
        return atr is { Length: > 0 };
    }
}
