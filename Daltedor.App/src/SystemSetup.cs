/*
 * The Windows setup the home screen checks and fixes: the PC's time zone (Fiji), the Smart Card
 * service (SCardSvr) the card reader needs, and a Microsoft Defender exclusion for the program
 * folder, whose token helper antivirus software may block.
 */
using Daltedor.Api;

namespace Daltedor.App;

public static class SystemSetup
{
    private const string FijiZoneId = "Fiji Standard Time";

    /// <summary>The folder the Defender exclusion covers: the program folder.</summary>
    public static string DefenderExclusionPath => NativeHelperHealthService.AppFolder;

    public static bool IsFijiTime()
    {
        TimeZoneInfo.ClearCachedData();
        return TimeZoneInfo.Local.Id == FijiZoneId;
    }

    /// <summary>tzutil needs no administrator: users hold the right to change the time zone.</summary>
    public static Task<bool> SetFijiTimeAsync() => Task.Run(() =>
    {
        WindowsCommand.Run("tzutil", $"/s \"{FijiZoneId}\"");
        return IsFijiTime();
    });

    /// <summary>Null when the service's state can't be read.</summary>
    public static bool? IsSmartCardServiceRunning() =>
        WindowsCommand.Output("sc", "query SCardSvr") is { } output
            ? output.Contains("RUNNING", StringComparison.Ordinal)
            : null;

    /// <summary>Sets the service to start automatically and starts it (one administrator prompt).</summary>
    public static async Task<bool> FixSmartCardServiceAsync()
    {
        if (await Task.Run(() => WindowsCommand.Run("cmd", "/c sc config SCardSvr start= auto && sc start SCardSvr", elevated: true)) is null)
            return false;
        // sc start returns while the service is still starting.
        for (var i = 0; i < 10 && IsSmartCardServiceRunning() != true; i++)
            await Task.Delay(500);
        return IsSmartCardServiceRunning() == true;
    }

    public static Task<bool> AddDefenderExclusionAsync() => Task.Run(() =>
        WindowsCommand.Run("powershell",
            $"-NoProfile -NonInteractive -Command Add-MpPreference -ExclusionPath '{DefenderExclusionPath.Replace("'", "''")}'",
            elevated: true) == 0);
}
