/*
 * Lets only one caller at a time use the card: Acquire and AcquireAsync wait on a single-slot
 * semaphore and return a handle whose Dispose frees the slot.
 */
namespace Daltedor.SmartCard;

/// <summary>
/// Serializes smart card operations so that provider use is single-flighted.
/// </summary>
public sealed class CardAccessLock : ICardAccessLock, IDisposable
{
    private readonly SemaphoreSlim _gate = new(1, 1);

    public IDisposable Acquire(CancellationToken cancellationToken = default)
    {
        _gate.Wait(cancellationToken);
        return new Releaser(_gate);
    }

    public async Task<IDisposable> AcquireAsync(CancellationToken cancellationToken = default)
    {
        await _gate.WaitAsync(cancellationToken).ConfigureAwait(false);
        return new Releaser(_gate);
    }

    public void Dispose() => _gate.Dispose();

    private sealed class Releaser : IDisposable
    {
        private readonly SemaphoreSlim _gate;
        private int _released;

        public Releaser(SemaphoreSlim gate) => _gate = gate;

        public void Dispose()
        {
            // The exchange makes repeated Dispose calls release only once; a second Release would
            // exceed the semaphore's count of one and throw.
            if (Interlocked.Exchange(ref _released, 1) == 0)
            {
                _gate.Release();
            }
        }
    }
}
