/*
 * Abstraction for per-uid configuration persistence and token-expiry checks.
 */
namespace Daltedor.Configuration;

public interface IConfigurationStore
{
    ConfigurationData? Read(string uid);

    void Save(string uid, ConfigurationData data);

    bool IsTokenEmptyOrExpired(ConfigurationData data);
}
