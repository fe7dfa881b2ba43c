/*
 * Lists the mounted removable volumes with their volume serial. On Windows the serial is the one
 * GetVolumeInformation reports; on Linux the volume is a mount of a block device whose disk says
 * it is removable, and the serial is the file system's UUID (FAT's XXXX-XXXX is that same number).
 */
using System.Globalization;
using System.Runtime.InteropServices;

namespace Daltedor.Core.Audit;

public sealed record RemovableVolumeInfo(uint Serial, string RootPath, string Display);

public static class RemovableVolume
{
    public static IReadOnlyList<RemovableVolumeInfo> List()
        => OperatingSystem.IsWindows() ? ListWindows() : ListLinux();

    private static List<RemovableVolumeInfo> ListWindows()
    {
        var list = new List<RemovableVolumeInfo>();
        foreach (var drive in DriveInfo.GetDrives())
        {
            if (drive.DriveType != DriveType.Removable || !drive.IsReady) continue;
            if (!GetVolumeInformationW(drive.RootDirectory.FullName, null, 0, out var serial, out _, out _, null, 0)) continue;
            var label = drive.VolumeLabel;
            list.Add(new RemovableVolumeInfo(serial, drive.RootDirectory.FullName,
                string.IsNullOrEmpty(label) ? drive.Name : $"{label} ({drive.Name})"));
        }
        return list;
    }

    private static List<RemovableVolumeInfo> ListLinux()
    {
        var list = new List<RemovableVolumeInfo>();
        if (!File.Exists("/proc/mounts")) return list;
        // /dev/disk/by-uuid/<uuid> -> ../../sdb1
        var uuids = Directory.Exists("/dev/disk/by-uuid")
            ? Directory.GetFiles("/dev/disk/by-uuid").ToDictionary(
                l => Path.GetFileName(new FileInfo(l).ResolveLinkTarget(true)?.FullName ?? l), l => Path.GetFileName(l))
            : new Dictionary<string, string>();
        foreach (var line in File.ReadLines("/proc/mounts"))
        {
            var parts = line.Split(' ');
            if (parts.Length < 2 || !parts[0].StartsWith("/dev/", StringComparison.Ordinal)) continue;
            var device = Path.GetFileName(parts[0]);
            var disk = new DirectoryInfo($"/sys/class/block/{device}").ResolveLinkTarget(true)?.FullName;
            if (disk == null) continue;
            // A partition's folder sits inside its disk's folder; a whole disk has "removable" itself.
            var removable = Path.Combine(File.Exists(Path.Combine(disk, "partition")) ? Path.GetDirectoryName(disk)! : disk, "removable");
            if (!File.Exists(removable) || File.ReadAllText(removable).Trim() != "1") continue;
            if (!uuids.TryGetValue(device, out var uuid)) continue;
            var hex = uuid.Replace("-", "");
            var serial = uint.Parse(hex.Length > 8 ? hex[^8..] : hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            var root = parts[1].Replace("\\040", " ");
            list.Add(new RemovableVolumeInfo(serial, root, $"{Path.GetFileName(root)} ({parts[0]})"));
        }
        return list;
    }

    [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
    private static extern bool GetVolumeInformationW(string rootPathName, char[]? volumeNameBuffer, int volumeNameSize,
        out uint volumeSerialNumber, out uint maximumComponentLength, out uint fileSystemFlags,
        char[]? fileSystemNameBuffer, int fileSystemNameSize);
}
