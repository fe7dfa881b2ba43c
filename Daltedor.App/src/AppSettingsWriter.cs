/*
 * Writes the service settings the desk app changes into the machine's settings file
 * (DaltedorPaths.SettingsFile, section "Daltedor"). App reads that file into the service's
 * configuration at start, so a change applies after a restart.
 */
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;
using Daltedor.Configuration;

namespace Daltedor.App;

public static class AppSettingsWriter
{
    public static void SetCardSafetyGuard(bool enabled) => Set("CardSafety", "EnforceAmountGuard", enabled);

    public static void SetSendDiagnostics(bool enabled) => Set("Diagnostics", "SendToDefy", enabled);

    private static void Set(string section, string key, bool value)
    {
        var path = DaltedorPaths.SettingsFile;
        var root = File.Exists(path) ? JsonNode.Parse(File.ReadAllText(path)) as JsonObject ?? new JsonObject() : new JsonObject();
        var daltedor = root[DaltedorOptions.SectionName] as JsonObject ?? (JsonObject)(root[DaltedorOptions.SectionName] = new JsonObject());
        var part = daltedor[section] as JsonObject ?? (JsonObject)(daltedor[section] = new JsonObject());
        part[key] = value;
        Directory.CreateDirectory(Path.GetDirectoryName(path)!);
        File.WriteAllText(path, root.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));
    }
}
