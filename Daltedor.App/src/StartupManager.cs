/*
 * Starts the desk app when the user signs in to Windows, through the user's Run key in the registry.
 */
using Microsoft.Win32;

namespace Daltedor.App;

public static class StartupManager
{
    private const string RunKey = @"Software\Microsoft\Windows\CurrentVersion\Run";
    private const string ValueName = "PELTANIX ESDC";

    public static Task SetEnabledAsync(bool enabled) => Task.Run(() =>
    {
        using var key = Registry.CurrentUser.CreateSubKey(RunKey);
        if (enabled) key.SetValue(ValueName, $"\"{Environment.ProcessPath}\"");
        else key.DeleteValue(ValueName, throwOnMissingValue: false);
    });
}
