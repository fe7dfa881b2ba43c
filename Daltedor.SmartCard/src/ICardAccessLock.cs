/*
 * Callers keep the returned handle while they use the card and dispose it to release access.
 */
namespace Daltedor.SmartCard;

/// <summary>Serializes access to a card.</summary>
public interface ICardAccessLock
{
    IDisposable Acquire(CancellationToken cancellationToken = default);

    Task<IDisposable> AcquireAsync(CancellationToken cancellationToken = default);
}
