/*
 * Tells the virtual and redirected smart-card readers Windows lists (virtual smart cards, Windows
 * Hello keys, readers redirected from a remote desktop session) from physical readers, by name.
 */
namespace Daltedor.App;

public static class VirtualReaders
{
    private static readonly string[] Markers = ["Virtual", "Windows Hello", "Microsoft IFD", "Remote"];

    public static bool IsVirtual(string? readerName) =>
        !string.IsNullOrEmpty(readerName)
        && Markers.Any(m => readerName.Contains(m, StringComparison.OrdinalIgnoreCase));
}
