/*
 * One reader as discovery reports it: its name, whether a card is in it and that card's ATR (hex).
 */
namespace Daltedor.SmartCard;

public sealed record SmartCardInfo
{
    public required string ReaderName { get; init; }

    public bool CardPresent { get; init; }

    public string? Atr { get; init; }
}
