/*
 * Obtains an access token by running a bundled helper executable for a host, giving it the PIN on
 * standard input and parsing JSON from its standard output. The helper is looked for in a native
 * subfolder first, then beside the application. A missing binary, a nonzero exit, malformed JSON
 * or an empty token each become an DaltedorRequestException. The helper's standard error is the failure
 * detail, and it is also logged on success.
 */
using System.Diagnostics;
using System.Text.Json;
using Microsoft.Extensions.Logging;

namespace Daltedor.Networking;

/// <summary>
/// Acquires a token by running the bundled daltedor-token.exe helper.
/// </summary>
public sealed class HelperTokenAcquirer : IExternalTokenAcquirer
{
    public const string HelperFileName = "daltedor-token.exe";
    private static readonly JsonSerializerOptions Json = new() { PropertyNameCaseInsensitive = true };
    private readonly ILogger<HelperTokenAcquirer> _log;

    public HelperTokenAcquirer(ILogger<HelperTokenAcquirer> logger)
    {
        _log = logger;
    }

    public async Task<AccessToken> AcquireAsync(string host, string pin, CancellationToken cancellationToken = default)
    {
        // Search native/ then alongside the app for the helper binary.
        var helperPath = Path.Combine(AppContext.BaseDirectory, "native", HelperFileName);
        if (!File.Exists(helperPath))
        {
            helperPath = Path.Combine(AppContext.BaseDirectory, HelperFileName);
        }
        if (!File.Exists(helperPath))
        {
            throw new DaltedorRequestException(
                $"Token helper '{HelperFileName}' not found under the application's native folder.");
        }

        // Redirecting all three streams requires UseShellExecute to be false; CreateNoWindow keeps
        // the child from showing a window.
        var startInfo = new ProcessStartInfo
        {
            FileName = helperPath,
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false,
            CreateNoWindow = true,
            WorkingDirectory = AppContext.BaseDirectory,
        };
        // ArgumentList passes each item as a separate argument, so a host containing spaces is not
        // split.
        startInfo.ArgumentList.Add(host);
        startInfo.ArgumentList.Add("-timeout");
        startInfo.ArgumentList.Add("30s");

        using var process = Process.Start(startInfo)
            ?? throw new DaltedorRequestException("Could not start the token helper process.");

        // The helper reads the PIN from stdin.
        await process.StandardInput.WriteLineAsync(pin).ConfigureAwait(false);
        // Closing stdin signals end of input, so the helper does not wait for more.
        process.StandardInput.Close();

        // Both streams are drained at the same time while waiting for exit, so a full pipe buffer
        // on either one cannot stall the helper.
        var stdoutTask = process.StandardOutput.ReadToEndAsync(cancellationToken);
        var stderrTask = process.StandardError.ReadToEndAsync(cancellationToken);
        await process.WaitForExitAsync(cancellationToken).ConfigureAwait(false);

        var stdout = (await stdoutTask.ConfigureAwait(false)).Trim();
        var stderr = (await stderrTask.ConfigureAwait(false)).Trim();

        // The exit code is checked before parsing, so output from a failed run is never read as a
        // token.
        if (process.ExitCode != 0)
        {
            throw new DaltedorRequestException(
                $"Token helper failed (exit {process.ExitCode}): {stderr}");
        }

        AccessToken? token;
        try
        {
            token = JsonSerializer.Deserialize<AccessToken>(stdout, Json);
        }
        catch (JsonException ex)
        {
            throw new DaltedorRequestException($"Token helper returned invalid JSON: {stdout}", null, ex);
        }

        if (token is null || string.IsNullOrEmpty(token.Token))
        {
            throw new DaltedorRequestException($"Token helper returned no token. Details: {stderr}");
        }

        _log.LogInformation(
            "Acquired DALTEDOR token via helper for {Host} (expires {ExpiresAt:u}). {Detail}",
            host, token.ExpiresAt, stderr);
        return token;
    }
}
