/*
 * Keeps this device's licence token and its last licence-server contact times in
 * <machine data>/license.json, written whole through a temp file. A file written for another
 * device fingerprint (copied from another PC) is ignored.
 */
using System.Text.Json;

namespace Daltedor.Licensing;

/// <summary>What the store keeps: the raw token as the licence server sent it, and contact times.</summary>
public sealed record StoredLicense(string Device, string? Token, DateTimeOffset? LastCheckedInAt, DateTimeOffset? LastContactUtc);

public sealed class LicenseStore
{
    private readonly string _path;
    private readonly string _fingerprint;

    public LicenseStore(string machineDataDirectory, string fingerprint)
    {
        _path = Path.Combine(machineDataDirectory, "license.json");
        _fingerprint = fingerprint;
    }

    public StoredLicense Load()
    {
        try
        {
            var stored = File.Exists(_path) ? JsonSerializer.Deserialize<StoredLicense>(File.ReadAllText(_path)) : null;
            if (stored is not null && string.Equals(stored.Device, _fingerprint, StringComparison.Ordinal))
            {
                return stored;
            }
        }
        catch (JsonException)
        {
            // An unreadable file counts as no licence.
        }
        return new StoredLicense(_fingerprint, null, null, null);
    }

    public void Save(StoredLicense license)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(_path)!);
        var tmp = _path + $".{Guid.NewGuid():N}.tmp";
        File.WriteAllText(tmp, JsonSerializer.Serialize(license with { Device = _fingerprint }));
        File.Move(tmp, _path, overwrite: true);
    }
}
