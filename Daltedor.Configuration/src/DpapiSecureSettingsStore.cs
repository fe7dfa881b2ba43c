/*
 * Persists small secret blobs as one file per key, each encrypted with Windows ProtectedData under
 * the current-user scope plus fixed entropy. Keys are hashed into hex file names inside a settings
 * folder of the data directory. Writes go to a temp file that then replaces the target. A blob
 * that cannot be decrypted is reported as absent, and Delete ignores missing files.
 */
using System.Security.Cryptography;
using System.Text;
using Microsoft.Extensions.Options;

namespace Daltedor.Configuration;

public sealed class DpapiSecureSettingsStore : ISecureSettingsStore
{
    private static readonly byte[] Entropy = "Daltedor.SecureSettings.v1"u8.ToArray();
    private readonly string _directory;

    public DpapiSecureSettingsStore(IOptions<DaltedorOptions> options)
    {
        ArgumentNullException.ThrowIfNull(options);
        // The folder is created once here, so the other methods assume it exists.
        _directory = Path.Combine(options.Value.DataDirectory, "settings");
        Directory.CreateDirectory(_directory);
    }

    public bool TryRead(string key, out byte[] value)
    {
        // Every false return leaves value as this empty array, never null.
        value = Array.Empty<byte>();
        var path = PathFor(key);
        if (!File.Exists(path))
        {
            return false;
        }

        try
        {
            var protectedBytes = File.ReadAllBytes(path);
            value = ProtectedData.Unprotect(protectedBytes, Entropy, DataProtectionScope.CurrentUser);
            return true;
        }
        catch (CryptographicException)
        {
            // Unreadable (corrupt or protected under another account) -> treat as absent so the operator can rebind.
            return false;
        }
    }

    public void Write(string key, byte[] value)
    {
        ArgumentNullException.ThrowIfNull(value);
        var protectedBytes = ProtectedData.Protect(value, Entropy, DataProtectionScope.CurrentUser);
        var path = PathFor(key);
        // Atomically swap the blob in so a crash mid-write can never leave a truncated file.
        var tmp = path + ".tmp";
        File.WriteAllBytes(tmp, protectedBytes);
        File.Move(tmp, path, overwrite: true);
    }

    public void Delete(string key)
    {
        var path = PathFor(key);
        if (File.Exists(path))
        {
            File.Delete(path);
        }
    }

    private string PathFor(string key)
    {
        // All three public methods route through here, so a null, empty or whitespace key throws
        // an ArgumentException from any of them.
        ArgumentException.ThrowIfNullOrWhiteSpace(key);
        // SHA-256 gives 32 bytes, so every key maps to 64 uppercase hex characters plus ".bin",
        // whatever characters the key contains.
        var hash = SHA256.HashData(Encoding.UTF8.GetBytes(key));
        return Path.Combine(_directory, Convert.ToHexString(hash) + ".bin");
    }
}
