/*
 * Stores one ConfigurationData per uid as indented JSON at config/uid/config.json under the data
 * directory, and reads it back with case-insensitive property names. Save writes to a uniquely
 * named temp file, retrying on IOException, then moves it over the target and removes any leftover
 * temp. IsTokenEmptyOrExpired treats a token as expired one minute before its stated expiry.
 */
using System.Text;
using System.Text.Json;
using Microsoft.Extensions.Options;

namespace Daltedor.Configuration;

public sealed class FileConfigurationStore : IConfigurationStore
{
    private static readonly JsonSerializerOptions JsonOptions = new()
    {
        WriteIndented = true,
        PropertyNameCaseInsensitive = true
    };

    private readonly DaltedorOptions _options;

    public FileConfigurationStore(IOptions<DaltedorOptions> options)
    {
        _options = options.Value;
    }

    public ConfigurationData? Read(string uid)
    {
        var path = PathFor(uid);
        if (!File.Exists(path))
        {
            // A missing file gives null; Deserialize can also return null when the file holds the
            // JSON literal null, and it throws JsonException on malformed JSON.
            return null;
        }

        var json = File.ReadAllText(path);
        return JsonSerializer.Deserialize<ConfigurationData>(json, JsonOptions);
    }

    public void Save(string uid, ConfigurationData data)
    {
        ArgumentNullException.ThrowIfNull(data);
        var path = PathFor(uid);
        Directory.CreateDirectory(Path.GetDirectoryName(path)!);
        var json = JsonSerializer.Serialize(data, JsonOptions);

        // The config file also carries the auth token; swap it in whole via a temp + replace (same as
        // the settings store). A transient sharing violation is recoverable here, so retry briefly.
        var tmp = path + $".{Guid.NewGuid():N}.tmp";
        try
        {
            // Three tries at most: attempts 0 and 1 swallow IOException and sleep 100 ms. On
            // attempt 2 the filter is false, so the exception propagates and the finally block
            // still removes the temp file.
            for (var attempt = 0;; attempt++)
            {
                try
                {
                    // FileShare.None keeps other processes from opening the temp file while it is
                    // only partly written.
                    using (var stream = new FileStream(tmp, FileMode.Create, FileAccess.Write, FileShare.None, 4096))
                    using (var writer = new StreamWriter(stream, Encoding.UTF8))
                    {
                        writer.Write(json);
                        writer.Flush();
                    }

                    break;
                }
                catch (IOException) when (attempt < 2)
                {
                    Thread.Sleep(100);
                }
            }

            // After a successful move the temp path no longer exists, and File.Delete on a missing
            // file does not throw, so the cleanup below is harmless.
            File.Move(tmp, path, overwrite: true);
        }
        finally
        {
            try { File.Delete(tmp); } catch { /* best-effort cleanup */ }
        }
    }

    public bool IsTokenEmptyOrExpired(ConfigurationData data)
    {
        if (data is null || string.IsNullOrEmpty(data.AuthenticationToken))
        {
            return true;
        }

        // Example: expiry 12:00:30 UTC and now 11:59:45 gives now plus one minute = 12:00:45,
        // which is later than the expiry, so the token counts as expired.
        return data.AuthenticationTokenExpiresAt.ToUniversalTime() < DateTime.UtcNow.AddMinutes(1);
    }

    private string PathFor(string uid)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(uid);
        // The uid becomes a folder name, so each uid gets its own config.json.
        return Path.Combine(_options.DataDirectory, "config", uid, "config.json");
    }
}
