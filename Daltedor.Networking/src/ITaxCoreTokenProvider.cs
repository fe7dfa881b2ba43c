/*
 * Hands the API client the bearer token currently held for the card, without acquiring one.
 */
namespace Daltedor.Networking;

public interface ITaxCoreTokenProvider
{
    /// <summary>The cached token while it is valid, otherwise null.</summary>
    string? GetCurrentToken();
}
