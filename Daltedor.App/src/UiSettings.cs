/*
 * The desk app's own choices, kept per Windows user as one JSON file under the local application
 * data folder. Every caller loads a fresh copy, changes what it needs and saves the whole file; a
 * missing or unreadable file gives the defaults.
 */
using System.IO;
using System.Text.Json;
using Daltedor.Configuration;

namespace Daltedor.App;

/// <summary>Who can reach the service: this PC, the local network, or the internet.</summary>
public enum NetworkExposure
{
    PcOnly,
    LocalNetwork,
    Public,
}

public sealed class UiSettings
{
    private static readonly JsonSerializerOptions Json = new() { WriteIndented = true };

    public static string FilePath => Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
        DaltedorPaths.Company, DaltedorPaths.Product, "ui-settings.json");

    public string? SelectedReader { get; set; }
    public uint? SelectedAuditDriveSerial { get; set; }
    public string? SelectedAuditDriveLabel { get; set; }
    public string? TimeZoneId { get; set; }
    public NetworkExposure Exposure { get; set; }
    public bool AutoStart { get; set; }
    public bool StartMinimized { get; set; }
    public bool AutoPrintReceipt { get; set; }
    public string DefaultCashier { get; set; } = string.Empty;
    public string? AdminAlertEmail { get; set; }
    public bool TourSeen { get; set; }

    public static UiSettings Load()
    {
        try
        {
            return File.Exists(FilePath)
                ? JsonSerializer.Deserialize<UiSettings>(File.ReadAllText(FilePath)) ?? new UiSettings()
                : new UiSettings();
        }
        catch (Exception ex) when (ex is IOException or JsonException or UnauthorizedAccessException)
        {
            return new UiSettings();
        }
    }

    public void Save()
    {
        Directory.CreateDirectory(Path.GetDirectoryName(FilePath)!);
        File.WriteAllText(FilePath, JsonSerializer.Serialize(this, Json));
    }
}
