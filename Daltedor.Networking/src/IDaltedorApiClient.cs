/*
 * Calls the tax service's API (paths relative to the TaxCore endpoint) with the current bearer
 * token. The typed calls throw HttpRequestException on a non-2xx answer; PostAsync without a
 * response type and the command acknowledgement report it as false.
 */
namespace Daltedor.Networking;

public interface IDaltedorApiClient
{
    Task<T?> GetAsync<T>(string path, CancellationToken cancellationToken = default);

    Task<TResponse?> PutAsync<TRequest, TResponse>(string path, TRequest body, CancellationToken cancellationToken = default);

    Task<TResponse?> PostAsync<TRequest, TResponse>(string path, TRequest body, CancellationToken cancellationToken = default);

    Task<bool> PostAsync<TRequest>(string path, TRequest body, CancellationToken cancellationToken = default);

    /// <summary>Tells the tax service a command was applied (or failed) on the card.</summary>
    Task<bool> NotifyCommandProcessedAsync(Guid commandId, bool success, CancellationToken cancellationToken = default);
}
