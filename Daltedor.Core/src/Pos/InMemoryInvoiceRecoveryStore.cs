/*
 * Keeps invoice results in memory by request id, so a repeated request can fetch the earlier
 * outcome. Keys compare without regard to case, so ABC and abc share one entry. Blank or
 * whitespace ids are never stored and always read back as null.
 */
using System.Collections.Concurrent;
using Daltedor.Core.Pos.V2;

namespace Daltedor.Core.Pos;

public sealed class InMemoryInvoiceRecoveryStore : IInvoiceRecoveryStore
{
    private readonly ConcurrentDictionary<string, InvoiceResultDto> _store =
        new(StringComparer.OrdinalIgnoreCase);

    public void Save(string requestId, InvoiceResultDto result)
    {
        if (!string.IsNullOrWhiteSpace(requestId))
        {
            // A second save under the same id overwrites the first result.
            _store[requestId] = result;
        }
    }

    public InvoiceResultDto? Get(string requestId)
    {
        return string.IsNullOrWhiteSpace(requestId)
            || !_store.TryGetValue(requestId, out var result)
                ? null
                : result;
    }
}
