/*
 * Keeps one pinned public-key hash per host in the secure settings store, as UTF-8 bytes under a
 * key built from the lowercased host name. TryGetPin treats a missing or zero-length entry as no
 * pin, and SetPin overwrites whatever was stored before.
 */
using System.Text;
using Daltedor.Configuration;

namespace Daltedor.Security;

/// <summary>
/// Stores pinned server public key hashes in the secure settings store.
/// </summary>
public sealed class CertificatePinStore : ICertificatePinStore
{
    private readonly ISecureSettingsStore _store;

    public CertificatePinStore(ISecureSettingsStore store)
    {
        _store = store;
    }

    private static string Key(string host)
    {
        // Lowercasing means "Api.Example.lan" and "api.example.lan" share one pin entry.
        return $"serverpin::{host.ToLowerInvariant()}";
    }

    public bool TryGetPin(string host, out string spkiSha256)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(host);

        if (_store.TryRead(Key(host), out var bytes) && bytes.Length > 0)
        {
            spkiSha256 = Encoding.UTF8.GetString(bytes);
            return true;
        }

        // On a miss the out value is empty, so callers must rely on the return value.
        spkiSha256 = string.Empty;
        return false;
    }

    public void SetPin(string host, string spkiSha256)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(host);
        ArgumentException.ThrowIfNullOrWhiteSpace(spkiSha256);
        _store.Write(Key(host), Encoding.UTF8.GetBytes(spkiSha256));
    }

    public void Remove(string host)
    {
        _store.Delete(Key(host));
    }
}
