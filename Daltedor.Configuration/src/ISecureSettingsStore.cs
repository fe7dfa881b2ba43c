/*
 * Abstraction for keyed binary secrets: read, write and delete.
 */
namespace Daltedor.Configuration;

public interface ISecureSettingsStore
{
    bool TryRead(string key, out byte[] value);

    void Write(string key, byte[] value);

    void Delete(string key);
}
