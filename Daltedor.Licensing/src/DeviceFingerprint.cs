/*
 * The device identity a licence token is bound to (its "device" claim): a SHA-256 of the
 * operating system's machine id (Windows MachineGuid, Linux /etc/machine-id), or of the machine
 * name when there is none. Stable across restarts and reinstalls of the service.
 */
using System.Security.Cryptography;
using System.Text;

namespace Daltedor.Licensing;

public static class DeviceFingerprint
{
    public static string Compute()
    {
        var id = MachineId() ?? Environment.MachineName;
        return Convert.ToHexStringLower(SHA256.HashData(Encoding.UTF8.GetBytes("daltedor-device:" + id)));
    }

    private static string? MachineId()
    {
        if (OperatingSystem.IsWindows())
        {
            return Microsoft.Win32.Registry.GetValue(
                @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Cryptography", "MachineGuid", null) as string;
        }
        foreach (var path in new[] { "/etc/machine-id", "/var/lib/dbus/machine-id" })
        {
            if (File.Exists(path) && File.ReadAllText(path).Trim() is { Length: > 0 } id)
            {
                return id;
            }
        }
        return null;
    }
}
