/*
 * The token and initialization contracts.
 */
namespace Daltedor.Core;

public interface ITokenService
{
    bool HasValidToken { get; }
    string? CurrentToken { get; }
    /// <summary>
    /// pin is a char array so that the caller can clear it after the call, as the online status
    /// service does with Array.Clear.
    /// </summary>
    Task<TokenResult> AcquireTokenAsync(char[] pin, string uid, string? readerName = null,
        CancellationToken cancellationToken = default);
}

public interface IDaltedorInitializationService
{
    Task<DaltedorInitializationResult> InitializeAsync(byte[] certificateDer, CancellationToken cancellationToken = default);
}
