/*
 * This device's licence, kept in step with the licence server (SLS). The only source of an
 * edition is a token the licence server hands out that LicenseTokenVerifier accepts with the
 * built-in key and that is bound to this device: a reply without one, or with one the verifier
 * refuses, changes nothing. Pro lasts while such a Pro token has not expired by the DALTEDOR
 * clock; without it the device is Free (or Unactivated), and the Free edition rules apply.
 * A successful exchange stores the token and stamps the last check-in and contact times; a
 * renewal the server refuses (4xx) drops the token and raises Rejected. Network failures leave
 * the stored state alone.
 */
namespace Daltedor.Licensing;

public sealed class LicenseService
{
    /// <summary>What the device needs to register itself for the Free licence.</summary>
    public sealed record FreeRegistration(string ProductKey, string DeviceKey, string? AppVersion);

    private readonly SlsClient _sls;
    private readonly LicenseStore _store;
    private readonly LicenseTokenVerifier _verifier;
    private readonly string _fingerprint;
    private readonly FreeRegistration? _free;
    private readonly Func<DateTimeOffset> _now;
    private readonly object _gate = new();
    private StoredLicense _stored;
    private LicenseToken? _token;
    private CardIdentity? _card;

    public LicenseService(SlsClient sls, LicenseStore store, LicenseTokenVerifier verifier, string fingerprint,
        FreeRegistration? freeRegistration, Func<DateTimeOffset> now)
    {
        _sls = sls;
        _store = store;
        _verifier = verifier;
        _fingerprint = fingerprint;
        _free = freeRegistration;
        _now = now;
        _stored = new StoredLicense(fingerprint, null, null, null);
    }

    public event Action<LicenseState>? StateChanged;

    /// <summary>Raised with the licence key and the HTTP status when the server refuses a renewal.</summary>
    public event Action<string, int>? Rejected;

    public LicenseState State => LicenseState.From(_token, _now());

    public bool HoldsPro => State.IsPro;

    public DateTimeOffset? LastCheckedInAt => _stored.LastCheckedInAt;

    public DateTimeOffset? LastContactUtc => _stored.LastContactUtc;

    public Task InitializeAsync(CancellationToken ct = default)
    {
        var stored = _store.Load();
        lock (_gate)
        {
            _token = Accept(stored.Token);
            // A contact time counts only beside a token that verifies.
            _stored = _token is null ? stored with { LastContactUtc = null } : stored;
        }
        StateChanged?.Invoke(State);
        return Task.CompletedTask;
    }

    /// <summary>Registers a device that holds no licence for the Free one; true when it did now.</summary>
    public async Task<bool> EnsureLicensedAsync(CancellationToken ct = default)
    {
        if (State.IsActivated || _free is null)
        {
            return false;
        }
        var result = await _sls.RegisterFreeAsync(_free.ProductKey, _fingerprint, Environment.MachineName,
            _free.AppVersion ?? string.Empty, _free.DeviceKey, ct, _card).ConfigureAwait(false);
        return Adopt(result);
    }

    public async Task<bool> RenewAsync(CancellationToken ct = default)
    {
        var key = _token?.LicenseKey;
        if (string.IsNullOrEmpty(key))
        {
            return false;
        }
        var result = await _sls.RenewAsync(key, _fingerprint, ct, _card).ConfigureAwait(false);
        if (Adopt(result))
        {
            return true;
        }
        if (result.Status is >= 400 and < 500)
        {
            Drop();
            Rejected?.Invoke(key, result.Status);
        }
        return false;
    }

    public async Task DeactivateAsync(CancellationToken ct = default)
    {
        if (_token?.LicenseKey is { Length: > 0 } key)
        {
            await _sls.DeactivateAsync(key, _fingerprint, ct).ConfigureAwait(false);
        }
        Drop();
    }

    public async Task<(bool Ok, string Info, int StatusCode, string? ServerKey)> ActivateWithKeyAsync(string licenseKey)
        => Outcome(await _sls.ActivateAsync(licenseKey, _fingerprint, Environment.MachineName).ConfigureAwait(false));

    public async Task<(bool Ok, string Info, int StatusCode, string? ServerKey)> ActivateWithAccountAsync(string bearerToken, string productKey)
        => Outcome(await _sls.ActivateWithAccountAsync(bearerToken, productKey, _fingerprint, Environment.MachineName).ConfigureAwait(false));

    public Task<SlsActivations> ListSeatsAsync(string licenseKey) => _sls.ListActivationsAsync(licenseKey);

    public Task<bool> FreeSeatAsync(string licenseKey, string deviceFingerprint) => _sls.DeactivateAsync(licenseKey, deviceFingerprint);

    /// <summary>Best effort, like the alert intake it posts to; the licence key defaults to this device's.</summary>
    public Task NotifyAdminAsync(string eventType, string severity, string message, string? adminEmail,
        CancellationToken ct = default, string? licenseKey = null)
        => _sls.NotifyAsync(licenseKey ?? _token?.LicenseKey ?? string.Empty, _fingerprint, eventType, severity, message, adminEmail, ct);

    /// <summary>The card identity sent along with later registrations and renewals.</summary>
    public void ReportCard(CardIdentity card) => _card = card;

    private (bool, string, int, string?) Outcome(SlsActivation result) => Adopt(result)
        ? (true, $"Activated ({State.Edition})", result.Status, result.LicenseKey)
        : (false, result.Ok ? "the licence server's token could not be verified" : result.Error ?? $"HTTP {result.Status}",
            result.Status, result.LicenseKey);

    private LicenseToken? Accept(string? token)
    {
        var verified = token is null ? null : _verifier.VerifyIgnoringExpiry(token);
        return verified is not null && string.Equals(verified.Device, _fingerprint, StringComparison.Ordinal) ? verified : null;
    }

    private bool Adopt(SlsActivation result)
    {
        var token = result.Ok ? Accept(result.Token) : null;
        if (token is null)
        {
            return false;
        }
        lock (_gate)
        {
            var now = _now();
            _stored = _stored with { Token = token.Raw, LastCheckedInAt = now, LastContactUtc = now };
            _store.Save(_stored);
            _token = token;
        }
        StateChanged?.Invoke(State);
        return true;
    }

    private void Drop()
    {
        lock (_gate)
        {
            _stored = _stored with { Token = null };
            _store.Save(_stored);
            _token = null;
        }
        StateChanged?.Invoke(State);
    }
}
