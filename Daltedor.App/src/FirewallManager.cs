/*
 * The Windows Firewall rule that lets other PCs reach the service's port: on the private and
 * domain networks, or on every network when the service is public. Changing it needs the
 * administrator prompt; a declined prompt leaves the rule as it was.
 */
namespace Daltedor.App;

public static class FirewallManager
{
    private const string RuleName = "PELTANIX ESDC";

    public static bool OpenPort(int port, bool includeInternet)
    {
        var profiles = includeInternet ? "any" : "private,domain";
        return WindowsCommand.Run("cmd",
            $"/c netsh advfirewall firewall delete rule name=\"{RuleName}\" & " +
            $"netsh advfirewall firewall add rule name=\"{RuleName}\" dir=in action=allow protocol=TCP localport={port} profile={profiles}",
            elevated: true) == 0;
    }

    public static void ClosePort()
    {
        // Reading the rules needs no administrator, so the prompt appears only when there is a rule to remove.
        if (WindowsCommand.Run("netsh", $"advfirewall firewall show rule name=\"{RuleName}\"") == 0)
            WindowsCommand.Run("netsh", $"advfirewall firewall delete rule name=\"{RuleName}\"", elevated: true);
    }
}
