/*
 * Runs async work one request id at a time: callers awaiting AcquireAsync with the same id go in
 * turn, while different ids proceed in parallel. Each id maps to an entry holding a one-slot
 * semaphore and a count of holders plus waiters, and one monitor guards the dictionary and all
 * counts. Disposing the returned handle frees the semaphore and drops the count. The entry leaves
 * the dictionary when its count reaches zero.
 */
namespace Daltedor.Core.Pos;

/// <summary>
/// sprjecava konkurentni pristup resursu po requestId-ju
/// </summary>
public sealed class RequestIdLock
{
    private readonly object _sync = new();
    /// <summary>
    /// Keys compare ordinally, so ids that differ only in case get separate locks.
    /// </summary>
    private readonly Dictionary<string, Entry> _locks =
        new(StringComparer.Ordinal);

    public async Task<IDisposable> AcquireAsync(
        string requestId,
        CancellationToken cancellationToken = default
    )
    {
        Entry entry;

        lock (_sync)
        {
            if (!_locks.TryGetValue(requestId, out entry))
            {
                entry = new Entry();
                _locks.Add(requestId, entry);
            }

            // The count goes up before waiting, so a holder releasing at the same moment cannot
            // remove an entry this caller is about to wait on.
            entry.References++;
        }

        try
        {
            await entry.Gate.WaitAsync(cancellationToken)
                .ConfigureAwait(false);

            return new Releaser(this, requestId, entry);
        }
        catch
        {
            // A cancelled or failed wait never took the semaphore, so only the reference is
            // dropped before rethrowing.
            ReleaseReference(requestId, entry);
            throw;
        }
    }

    private void ReleaseReference(string requestId, Entry entry)
    {
        lock (_sync)
        {
            entry.References--;

            if (entry.References == 0)
            {
                _locks.Remove(requestId);
            }
        }
    }

    private sealed class Entry
    {
        public SemaphoreSlim Gate { get; } = new(1, 1);
        public int References { get; set; }
    }

    private sealed class Releaser : IDisposable
    {
        private RequestIdLock _owner;
        private string _requestId;
        private Entry _entry;
        private int _disposed;

        public Releaser(
            RequestIdLock owner,
            string requestId,
            Entry entry
        )
        {
            _owner = owner;
            _requestId = requestId;
            _entry = entry;
        }

        public void Dispose()
        {
            // Repeated Dispose calls do nothing, so each acquisition frees the semaphore and drops
            // its reference at most once.
            if (
                Interlocked.Exchange(ref _disposed, 1) != 0
            )
            {
                return;
            }

            // The semaphore is freed before the count drops, so the next waiter on the same entry
            // can go on while the entry is still registered.
            _entry.Gate.Release();
            _owner.ReleaseReference(_requestId, _entry);
        }
    }
}
