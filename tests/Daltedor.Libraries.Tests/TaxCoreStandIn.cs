/*
 * An xUnit collection fixture, so one TaxCore server serves every test in the collection. The
 * constructor finds stubs/ by walking up from the test binaries and runs make-certs.sh. It then
 * reuses a server already on Port, or starts TaxCoreServer with dotnet run and polls until it
 * accepts connections. Dispose stops only a process it started.
 */
using System.Diagnostics;
using System.Net.Sockets;

namespace Daltedor.Libraries.Tests;

/// <summary>
/// Starts stubs/TaxCoreServer (https://localhost:7443) for the TaxCore tests, after making the test
/// certificates when they are missing; a stand-in already listening there is used as it is.
/// </summary>
public sealed class TaxCoreStandIn : IDisposable
{
    public const int Port = 7443;
    private readonly Process? _process;

    public TaxCoreStandIn()
    {
        Stubs = FindStubs();
        // A non-zero exit from the script throws, failing the fixture and every test in its
        // collection.
        Run("bash", $"\"{Path.Combine(Stubs, "make-certs.sh")}\"", Stubs);
        if (Listening())
        {
            // _process stays null here, so Dispose leaves the existing server running.
            return;
        }
        var server = Path.Combine(Stubs, "TaxCoreServer");
        _process = Process.Start(new ProcessStartInfo("dotnet", "run --no-launch-profile")
        {
            WorkingDirectory = server,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false,
        })!;
        _process.OutputDataReceived += (_, _) => { };
        _process.ErrorDataReceived += (_, _) => { };
        // The handlers discard the lines, but reading them keeps the redirected pipes drained so
        // the server doesn't block writing its output.
        _process.BeginOutputReadLine();
        _process.BeginErrorReadLine();
        var deadline = DateTime.UtcNow.AddMinutes(2);
        while (!Listening())
        {
            // Gives up if the server exits or two minutes pass, checking every 250 ms.
            if (_process.HasExited || DateTime.UtcNow > deadline)
            {
                throw new InvalidOperationException("stubs/TaxCoreServer did not start on port " + Port);
            }
            Thread.Sleep(250);
        }
    }

    public string Stubs { get; }

    public string Certs => Path.Combine(Stubs, "certs");

    /// <summary>
    /// A completed TCP connect counts as up; no TLS or HTTP exchange is tried.
    /// </summary>
    private static bool Listening()
    {
        try
        {
            using var client = new TcpClient();
            client.Connect("localhost", Port);
            return true;
        }
        catch (SocketException)
        {
            return false;
        }
    }

    private static string FindStubs()
    {
        for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir is not null; dir = dir.Parent)
        {
            if (File.Exists(Path.Combine(dir.FullName, "stubs", "make-certs.sh")))
            {
                return Path.Combine(dir.FullName, "stubs");
            }
        }
        throw new DirectoryNotFoundException("stubs/ not found above " + AppContext.BaseDirectory);
    }

    private static void Run(string file, string arguments, string directory)
    {
        using var process = Process.Start(new ProcessStartInfo(file, arguments) { WorkingDirectory = directory, UseShellExecute = false })!;
        process.WaitForExit();
        if (process.ExitCode != 0)
        {
            throw new InvalidOperationException($"{file} {arguments} exited with {process.ExitCode}");
        }
    }

    public void Dispose()
    {
        if (_process is { HasExited: false })
        {
            // Kills the whole tree, since dotnet run launches the server as a child process.
            _process.Kill(entireProcessTree: true);
            _process.WaitForExit();
        }
        _process?.Dispose();
    }
}

[CollectionDefinition(Name)]
public sealed class TaxCoreCollection : ICollectionFixture<TaxCoreStandIn>
{
    public const string Name = "TaxCore stand-in";
}
