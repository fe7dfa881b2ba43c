/*
 * Runs the Windows commands behind the setup fixes (tzutil, sc, netsh, PowerShell): plainly, or
 * elevated through the administrator prompt. A prompt the user declines, or a program that can't
 * be started, gives null.
 */
using System.ComponentModel;
using System.Diagnostics;

namespace Daltedor.App;

internal static class WindowsCommand
{
    /// <summary>Runs the program hidden and waits for it; its exit code, or null.</summary>
    public static int? Run(string file, string arguments, bool elevated = false)
    {
        try
        {
            using var process = Process.Start(new ProcessStartInfo(file, arguments)
            {
                UseShellExecute = elevated,
                Verb = elevated ? "runas" : string.Empty,
                CreateNoWindow = true,
                WindowStyle = ProcessWindowStyle.Hidden,
            });
            if (process is null) return null;
            process.WaitForExit();
            return process.ExitCode;
        }
        catch (Win32Exception)
        {
            return null;
        }
    }

    /// <summary>Runs the program hidden and returns what it printed, or null.</summary>
    public static string? Output(string file, string arguments)
    {
        try
        {
            using var process = Process.Start(new ProcessStartInfo(file, arguments)
            {
                RedirectStandardOutput = true,
                CreateNoWindow = true,
            });
            if (process is null) return null;
            var output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return output;
        }
        catch (Win32Exception)
        {
            return null;
        }
    }
}
