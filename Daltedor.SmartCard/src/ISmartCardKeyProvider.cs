/*
 * A named provider reports whether it is available and opens a key session with a PIN given as a
 * char array.
 */
namespace Daltedor.SmartCard;

/// <summary>Provider of signing keys held on a smart card.</summary>
public interface ISmartCardKeyProvider
{
    string Name { get; }

    bool IsAvailable();

    ISmartCardSession OpenSession(char[] pin, string? readerName = null);
}
