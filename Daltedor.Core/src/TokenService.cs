/*
 * Hands out an access token for a smart card UID, reusing one in-memory token while it stays valid
 * for the same card and otherwise getting a new one, either from an external helper or by opening
 * a card session and exchanging it through the token client. AcquireTokenAsync checks the PIN
 * format and tries the cache without the semaphore, then checks the cache again under it before
 * calling AcquireCoreAsync, which also holds the card access lock. Token and UID are cached as a
 * pair and written only after a successful acquisition. Validity is judged against the DALTEDOR clock
 * with a configured expiry skew.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Daltedor.Configuration;
using Daltedor.Core.Time;
using Daltedor.Networking;
using Daltedor.SmartCard;

namespace Daltedor.Core;

/// <summary>
/// Acquires, caches and exposes the access token. One token is held in memory and reacquired
/// only when it has expired (or a different smart card is presented).
/// </summary>
public sealed class TokenService : ITokenService, ITaxCoreTokenProvider, IDisposable
{
    private readonly ISmartCardKeyProvider _keyProvider;
    private readonly IDaltedorTokenClient _tokenClient;
    private readonly ICardAccessLock _cardLock;
    private readonly ITaxCoreEndpoint _endpoint;
    private readonly IExternalTokenAcquirer _externalTokenAcquirer;
    private readonly IDaltedorClock _clock;
    private readonly ILogger<TokenService> _logger;
    private readonly DaltedorOptions _options;
    /// <summary>
    /// Admits one acquisition at a time; it is disposed in Dispose, so no acquisition may follow
    /// that call.
    /// </summary>
    private readonly SemaphoreSlim _gate = new(1, 1);
    private readonly object _cacheSync = new();

    /// <summary>
    /// Written together with _cachedUid on success and cleared together in ClearCachedToken; a
    /// failed acquisition leaves both as they were.
    /// </summary>
    private AccessToken? _cached;
    private string? _cachedUid;

    public TokenService(
        ISmartCardKeyProvider keyProvider,
        IDaltedorTokenClient tokenClient,
        ICardAccessLock cardLock,
        ITaxCoreEndpoint endpoint,
        IExternalTokenAcquirer externalTokenAcquirer,
        IDaltedorClock clock,
        IOptions<DaltedorOptions> options,
        ILogger<TokenService> logger)
    {
        _keyProvider = keyProvider;
        _tokenClient = tokenClient;
        _cardLock = cardLock;
        _endpoint = endpoint;
        _externalTokenAcquirer = externalTokenAcquirer;
        _clock = clock;
        _logger = logger;
        _options = options.Value;
    }

    /// <summary>True when a cached token is present and still valid.</summary>
    public bool HasValidToken => IsValid(_cached);

    /// <summary>
    /// The cached token value when one is cached and valid, otherwise <see langword="null"/>.
    /// Surfaces the cache read-only rather than re-acquiring.
    /// </summary>
    public string? CurrentToken => _cached is { } cached && IsValid(cached) ? cached.Token : null;

    /// <inheritdoc/>
    string? ITaxCoreTokenProvider.GetCurrentToken() => CurrentToken;

    public async Task<TokenResult> AcquireTokenAsync(
        char[] pin,
        string uid,
        string? readerName = null,
        CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(pin);
        ArgumentException.ThrowIfNullOrWhiteSpace(uid);

        // Validate the PIN before touching the card / network.
        if (!_options.Pin.IsValid(pin))
        {
            // The PIN policy applies even when a cached token would be returned. With MinLength 4,
            // MaxLength 8 and NumericOnly, the message reads "length 4-8, numeric".
            throw new DaltedorException(ResponseCodes.DeviceNotConfigured,
                $"PIN does not meet policy (length {_options.Pin.MinLength}-{_options.Pin.MaxLength}"
                + $"{(_options.Pin.NumericOnly ? ", numeric" : string.Empty)}).");
        }

        // Fast path without the gate; the UID comparison ignores case, so "ab12" and "AB12" count as the
        // same card.
        if (CachedFor(uid) is { } hit)
        {
            return TokenResult.Cached(hit);
        }

        await _gate.WaitAsync(cancellationToken).ConfigureAwait(false);
        try
        {
            // Re-check after acquiring the gate: a concurrent call may have refreshed it.
            if (CachedFor(uid) is { } refreshed)
            {
                return TokenResult.Cached(refreshed);
            }

            // Only one token and UID pair is held, so a token cached for another UID is replaced
            // rather than kept alongside.
            return await AcquireCoreAsync(pin, uid, readerName, cancellationToken).ConfigureAwait(false);
        }
        finally
        {
            _gate.Release();
        }
    }

    private bool IsSameCard(string uid) => string.Equals(_cachedUid, uid, StringComparison.OrdinalIgnoreCase);

    private AccessToken? CachedFor(string uid)
    {
        lock (_cacheSync)
        {
            return IsValid(_cached) && IsSameCard(uid) ? _cached : null;
        }
    }

    private async Task<TokenResult> AcquireCoreAsync(
        char[] pin,
        string uid,
        string? readerName,
        CancellationToken cancellationToken)
    {
        // Serialise card access so concurrent callers do not contend for the card.
        using var cardAccess = await _cardLock.AcquireAsync(cancellationToken).ConfigureAwait(false);

        // The helper path also runs under the card lock. It uses the endpoint host and the PIN as
        // text, ignores readerName, and records the caller's UID without consulting the card.
        if (_options.Provider == SmartCardProvider.ExternalHelper)
        {
            try
            {
                var host = _endpoint.BaseUri.Host;
                var externalAccess = await _externalTokenAcquirer
                    .AcquireAsync(host, new string(pin), cancellationToken)
                    .ConfigureAwait(false);
                lock (_cacheSync)
                {
                    _cached = externalAccess;
                    _cachedUid = uid;
                }
                _logger.LogInformation("Token cached (helper) for {Uid}; expires {ExpiresAt:u}", uid, externalAccess.ExpiresAt);
                return TokenResult.Fresh(externalAccess, diagnostics: null);
            }
            catch (DaltedorRequestException ex)
            {
                // Only request failures are translated here; any other exception from the helper
                // propagates unchanged.
                throw new DaltedorException(ResponseCodes.NetworkError, ex.Message, ex, ex.Diagnostics);
            }
        }

        ISmartCardSession session;
        try
        {
            // An explicit readerName overrides the configured one; card errors go through
            // MapCardError, so LoginFailed becomes PinNotOk.
            session = _keyProvider.OpenSession(pin, readerName ?? _options.ReaderName);
        }
        catch (SmartCardException ex)
        {
            throw new DaltedorException(MapCardError(ex.Kind), ex.Message, ex);
        }

        // The session stays open only for the token exchange and is disposed whether or not the
        // exchange succeeds.
        using (session)
        {
            DaltedorTokenResponse tokenAccess;
            try
            {
                tokenAccess = await _tokenClient.GetTokenAsync(session, cancellationToken).ConfigureAwait(false);
            }
            catch (DaltedorRequestException ex)
            {
                // A failed exchange surfaces as a network condition; a trust failure is distinct
                // so the operator can tell the certificates are the problem.
                var trustFailed = ex.Diagnostics is { ServerTrusted: false };
                // Diagnostics that are absent, or that report the server as trusted, yield
                // NetworkError.
                var code = trustFailed ? ResponseCodes.CertificateValidationFailed : ResponseCodes.NetworkError;
                throw new DaltedorException(code, ex.Message, ex, ex.Diagnostics);
            }

            lock (_cacheSync)
            {
                _cached = tokenAccess.Token;
                _cachedUid = uid;
            }
            _logger.LogInformation("Token cached for {Uid}; expires {ExpiresAt:u}", uid, tokenAccess.Token.ExpiresAt);
            return TokenResult.Fresh(tokenAccess.Token, tokenAccess.Diagnostics);
        }
    }

    /// <summary>
    /// Runs without the gate, so an acquisition that finishes afterwards can fill the cache again.
    /// </summary>
    public void ClearCachedToken()
    {
        lock (_cacheSync)
        {
            _cached = null;
            _cachedUid = null;
        }
    }

    /// <summary>
    /// With a five-minute skew and DaltedorNow at 12:00:00, a token expiring at 12:04:00 fails, because
    /// it is not later than 12:05:00, and a new one is fetched; a token expiring at 12:06:00 is
    /// still used. An empty token string counts as no token.
    /// </summary>
    private bool IsValid(AccessToken? token)
    {
        if (token is null || string.IsNullOrEmpty(token.Token))
        {
            return false;
        }

        // Re-acquire once the token is within the expiry skew, so we never present one that is
        // about to lapse mid-request. Token timestamps are UTC and unaffected by locale.
        return token.ExpiresAt.ToUniversalTime() > _clock.DaltedorNow().Add(_options.TokenExpirySkew);
    }

    /// <summary>Map a card-level defect to the response code it raises.</summary>
    private static ResponseCodes MapCardError(SmartCardErrorKind kind) => kind switch
    {
        SmartCardErrorKind.PinLocked => ResponseCodes.CardLocked,
        SmartCardErrorKind.LoginFailed => ResponseCodes.PinNotOk,
        SmartCardErrorKind.NoReader or SmartCardErrorKind.NoCard =>
            ResponseCodes.SeNotPresent,
        SmartCardErrorKind.NoCertificate or SmartCardErrorKind.ModuleNotFound =>
            ResponseCodes.DeviceNotConfigured,
        _ => ResponseCodes.Unknown,
    };

    public void Dispose() => _gate.Dispose();
}
