// Starts the Juniper switch stand-in (JunosSwitch.cs) on 127.0.0.1.
// Usage: dotnet JunosSwitch.dll [--settings switch.json] [--port 3221]
using JunosSwitch;

string settingsPath = Path.Combine(AppContext.BaseDirectory, "switch.json");
int? port = null;
for (int i = 0; i + 1 < args.Length; i += 2)
{
    if (args[i] == "--settings") settingsPath = args[i + 1];
    else if (args[i] == "--port") port = int.Parse(args[i + 1]);
}
var settings = SwitchSettings.Load(settingsPath);
using var device = new Switch(settings);
int bound = device.Start(port ?? settings.Port);
Console.WriteLine($"JunosSwitch stand-in listening on 127.0.0.1:{bound} ({settings.Interfaces.Count} interfaces, {settings.Vlans.Count} VLANs, {settings.Bindings.Count} bindings)");
Thread.Sleep(Timeout.Infinite);
