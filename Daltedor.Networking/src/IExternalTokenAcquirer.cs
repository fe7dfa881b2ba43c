/*
 * Acquires an access token outside the process, for a host and the card PIN.
 */
namespace Daltedor.Networking;

public interface IExternalTokenAcquirer
{
    Task<AccessToken> AcquireAsync(string host, string pin, CancellationToken cancellationToken = default);
}
