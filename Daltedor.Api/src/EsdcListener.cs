/*
 * Picks the address and port the API listens on, and writes a small JSON file that tells other
 * local processes where to reach it. Resolve turns the listen options into a host string, probes
 * ports upward from the configured one until one binds, and returns a Binding. WriteDiscoveryFile
 * then records that binding's loopback URL, port and process id. Resolve must run before the
 * server binds, because its probe briefly opens the port itself.
 */
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using Daltedor.Configuration;

namespace Daltedor.Api;

/// <summary>
/// Resolves the DALTEDOR's listen address and port, and advertises its location to sibling
/// processes via a small JSON discovery file.
/// </summary>
public static class EsdcListener
{
    /// <summary>
    /// A resolved listening address: what was requested, and whether the chosen port differs
    /// from the configured one.
    /// </summary>
    public sealed record Binding(string Url, string Host, int Port, bool NetworkAccess, bool PortChanged)
    {
        /// <summary>
        /// Loopback URL for processes on this machine; <c>0.0.0.0</c> cannot be opened as a URL.
        /// </summary>
        public string LocalUrl => $"http://127.0.0.1:{Port}";
    }

    public static Binding Resolve(ListenOptions listen)
    {
        // Null options are replaced by defaults, so Resolve never throws on null.
        listen ??= new ListenOptions();
        string addr;
        if (listen.AllowNetworkAccess)
        {
            addr = string.IsNullOrWhiteSpace(listen.NetworkInterface) ? "0.0.0.0" : listen.NetworkInterface.Trim(); // 0.0.0.0, or a specific interface IP
        }
        else
        {
            addr = "localhost";
        }

        // The IPAddress is used only to probe ports, while Url and Host keep the text form; an
        // interface string that doesn't parse is probed on loopback.
        var address = addr switch
        {
            "0.0.0.0" => IPAddress.Any,
            "localhost" => IPAddress.Loopback,
            _ => IPAddress.TryParse(addr, out var ip) ? ip : IPAddress.Loopback,
        };

        int port = FindFreePort(address, listen.Port, listen.PortFallbackAttempts);
        // PortChanged is true when the configured port was busy, for example 5000 configured and
        // 5001 returned.
        return new Binding(
            Url: address.AddressFamily == AddressFamily.InterNetworkV6 && !addr.StartsWith('[') ? $"http://[{addr}]:{port}" : $"http://{addr}:{port}",
            Host: addr,
            Port: port,
            NetworkAccess: listen.AllowNetworkAccess,
            PortChanged: port != listen.Port);
    }

    private static int FindFreePort(IPAddress address, int preferred, int attempts)
    {
        // Tries preferred through preferred plus attempts, inclusive, capped at 65535: preferred
        // 5000 with 3 attempts probes 5000 to 5003. A negative attempt count skips the loop.
        for (var p = preferred; p <= preferred + attempts && p <= 65535; p++)
        {
            if (IsFree(address, p)) return p;
        }
        return preferred; // nothing free; Kestrel will throw a clear error
    }

    private static bool IsFree(IPAddress address, int port)
    {
        try
        {
            // A port counts as free when a listener on the same address can start on it; the
            // listener is stopped and disposed at once so the real server can take the port.
            using var l = new TcpListener(address, port);
            l.Start();
            l.Stop();
            return true;
        }
        catch (SocketException)
        {
            return false;
        }
    }

    /// <summary>Path of the well-known discovery file.</summary>
    public static string DiscoveryFilePath => DaltedorPaths.DiscoveryFile;

    /// <summary>Write the discovery file so other site processes can find this DALTEDOR instance.</summary>
    public static void WriteDiscoveryFile(Binding binding)
    {
        try
        {
            var path = DiscoveryFilePath;
            Directory.CreateDirectory(Path.GetDirectoryName(path)!);
            var doc = new
            {
                url = binding.LocalUrl,
                port = binding.Port,
                swagger = binding.LocalUrl + "/swagger",
                networkAccess = binding.NetworkAccess,
                pid = Environment.ProcessId,
                updatedUtc = DateTime.UtcNow.ToString("o"),
            };
            File.WriteAllText(path, JsonSerializer.Serialize(doc, new JsonSerializerOptions { WriteIndented = true }));
        }
        catch (Exception)
        {
            // Discovery is a convenience; failing to write it must never stop the service.
        }
    }
}
