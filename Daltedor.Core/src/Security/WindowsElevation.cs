/*
 * Asks through a message box whether to continue, then launches a hidden cmd.exe with the runas
 * verb so Windows shows its UAC consent prompt. The result is true when the elevated process
 * started and has been awaited. It is false when the box is cancelled or UAC is declined, and
 * other failures propagate as exceptions.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;

namespace Daltedor.Core.Security;

/// <summary>
/// Requests administrator rights through the standard Windows UAC prompt. We do not ask the
/// cashier for a "password" and never handle credentials — Windows collects them in its own
/// secure desktop and grants (or refuses) an elevated process. That process exits immediately;
/// the caller only learns whether the prompt appeared and was accepted.
/// </summary>
public static class WindowsElevation
{
    /// <summary>
    /// These are the Win32 MessageBox flags: OK and Cancel buttons, a warning icon, topmost and
    /// foreground. IDOK is the return code for the OK button.
    /// </summary>
    private const uint MB_OKCANCEL = 0x00000001;
    private const uint MB_ICONWARNING = 0x00000030;
    private const uint MB_TOPMOST = 0x00040000;
    private const uint MB_SETFOREGROUND = 0x00010000;
    private const int IDOK = 1;

    [DllImport("user32.dll", CharSet = CharSet.Unicode)]
    private static extern int MessageBoxW(nint hWnd, string text, string caption, uint type);

    /// <summary>
    /// Explain why administrator rights are needed, then show the standard Windows UAC prompt.
    /// Returns true only if the cashier approves the elevation; returns false if they decline or
    /// cancel.
    /// </summary>
    public static async Task<bool> PromptAsync(string reason, CancellationToken cancellationToken = default)
    {
        // An hWnd of 0 gives the box no owner window. The call blocks the calling thread until a
        // button is pressed, before any await runs.
        int choice = MessageBoxW(
            0,
            reason + "\n\nClick OK to show the Windows administrator approval prompt, or Cancel to stop here.",
            "PELTANIX ESDC — Administrator approval required",
            MB_OKCANCEL | MB_ICONWARNING | MB_TOPMOST | MB_SETFOREGROUND);
        // Cancel, closing the box, or any other non-OK return ends here without launching
        // anything.
        if (choice != IDOK)
        {
            return false;
        }

        // "/c exit" does nothing and stays hidden behind the prompt; the approved process
        // terminates straight away. Declining UAC raises ERROR_CANCELLED.
        var info = new ProcessStartInfo
        {
            FileName = "cmd.exe",
            Arguments = "/c exit",
            UseShellExecute = true,
            Verb = "runas",
            WindowStyle = ProcessWindowStyle.Hidden,
        };

        // The runas verb only takes effect with UseShellExecute set to true, and the shell then
        // raises the UAC prompt.
        try
        {
            using var proc = Process.Start(info);
            // With shell execute, Process.Start can return null when no new process handle is
            // obtained, and that case still counts as approved.
            if (proc is not null)
            {
                // Cancelling the token throws OperationCanceledException instead of returning
                // false.
                await proc.WaitForExitAsync(cancellationToken).ConfigureAwait(false);
            }
            return true;
        }
        catch (System.ComponentModel.Win32Exception ex) when (ex.NativeErrorCode == 1223)
        {
            // Only native error 1223 maps to false; any other Win32Exception propagates to the
            // caller.
            return false;
        }
    }
}
