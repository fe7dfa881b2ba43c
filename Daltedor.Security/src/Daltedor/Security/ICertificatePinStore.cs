/*
 * Contract for per-host storage of pinned public-key hashes, read, written and removed by host.
 */
namespace Daltedor.Security;

public interface ICertificatePinStore
{
    /// <summary>Pinned SPKI hash for a host, uppercase hex SHA-256.</summary>
    bool TryGetPin(string host, out string spkiSha256);

    void SetPin(string host, string spkiSha256);

    void Remove(string host);
}
