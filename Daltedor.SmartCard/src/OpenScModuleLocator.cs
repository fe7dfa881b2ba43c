/*
 * Finds the PKCS#11 module file. A configured path is used as given and must exist; otherwise a
 * fixed list of locations is checked in order and the first existing file wins. TryResolve wraps
 * Resolve for availability checks that must not throw.
 */
namespace Daltedor.SmartCard;

/// <summary>Resolves the OpenSC PKCS#11 module (<c>opensc-pkcs11.dll</c>) path.</summary>
public static class OpenScModuleLocator
{
    private const string ModuleName = "opensc-pkcs11.dll";

    /// <summary>
    /// Built once when the type is first used. The order is the application's native folder, the
    /// application folder, both Program Files trees, then the system folder.
    /// </summary>
    private static readonly string[] WellKnownPaths =
    [
        Path.Combine(AppContext.BaseDirectory, "native", ModuleName),
        Path.Combine(AppContext.BaseDirectory, ModuleName),
        Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "OpenSC Project", "OpenSC", "pkcs11", ModuleName),
        Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), "OpenSC Project", "OpenSC", "pkcs11", ModuleName),
        Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), ModuleName),
    ];

    /// <summary>
    /// Resolves the module path: config override first, then well-known locations.
    /// </summary>
    public static string Resolve(string? configuredPath)
    {
        if (!string.IsNullOrWhiteSpace(configuredPath))
        {
            if (File.Exists(configuredPath))
            {
                return configuredPath;
            }

            // A path that is set but missing fails at once instead of falling back to the search
            // list.
            throw new SmartCardException(
                SmartCardErrorKind.ModuleNotFound,
                $"Configured PKCS#11 module not found: {configuredPath}");
        }

        foreach (string candidate in WellKnownPaths)
        {
            if (File.Exists(candidate))
            {
                return candidate;
            }
        }

        throw new SmartCardException(
            SmartCardErrorKind.ModuleNotFound,
            $"Could not locate {ModuleName}. Install OpenSC or set Daltedor:Pkcs11ModulePath.");
    }

    /// <summary>Attempts resolution without throwing.</summary>
    public static bool TryResolve(string? configuredPath, out string path)
    {
        try
        {
            path = Resolve(configuredPath);
            return true;
        }
        catch (SmartCardException)
        {
            // Only SmartCardException is caught; on failure path is empty and must not be used.
            path = string.Empty;
            return false;
        }
    }
}
