/*
 * Lists readers, reports the cards found on them and checks one named reader for a card.
 */
namespace Daltedor.SmartCard;

/// <summary>Discovery of readers and cards.</summary>
public interface ISmartCardService
{
    IReadOnlyList<string> ListReaders();

    IReadOnlyList<SmartCardInfo> DiscoverCards();

    bool IsCardPresent(string readerName);
}
