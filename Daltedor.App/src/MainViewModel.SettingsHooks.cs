/*
 * Persists dashboard edits and applies their side effects as soon as each bound property changes,
 * with every hook loading the UI settings, changing one field and saving them again. A change to
 * network access also updates the firewall and compares the chosen access with what the current
 * binding listens on to decide whether a restart is needed. It then sends an admin alert and
 * offers to restart. Suppression flags let values be set during loading without saving, messaging
 * or touching the firewall.
 */
using System.Security.Cryptography;
using System.Text.Json;
using System.Windows;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Daltedor.Configuration;
using Daltedor.Core.Security;
using Daltedor.Licensing;
using Daltedor.SmartCard;

namespace Daltedor.App;

/// <summary>View-model for the full desktop dashboard.</summary>
public partial class MainViewModel : ObservableObject
{
    // -- dashboard ------------------------------------------------------
    private bool _suppressAdminAlertEmailMessage;
    partial void OnDefaultCashierChanged(string value)
    {
        // The settings are reloaded before each save, so fields changed elsewhere keep their
        // stored values.
        var s = UiSettings.Load();
        // A null value is stored as an empty string.
        s.DefaultCashier = value ?? string.Empty;
        s.Save();
    }

    partial void OnAdminAlertEmailChanged(string value)
    {
        var s = UiSettings.Load();
        s.AdminAlertEmail = value ?? string.Empty;
        s.Save();
        // When the flag is set, the address is still saved but no restart message is shown.
        if (!_suppressAdminAlertEmailMessage)
            SettingsMessage = "Admin alert address saved — restart PELTANIX ESDC for it to take effect.";
    }

    partial void OnSelectedNetworkExposureChanged(NetworkExposureOption? value)
    {
        // Returns before anything is saved or changed when the flag is set or no option is
        // selected.
        if (_suppressNetworkToggle || value is null) return;

        var s = UiSettings.Load();
        s.Exposure = value.Value;
        s.Save();

        var wanted = value.Value != NetworkExposure.PcOnly;
        // A restart is needed only when network-wide listening differs from the current binding;
        // for example, Local network to Public with network access already bound needs only a
        // firewall change.
        RestartNeeded = wanted != _binding.NetworkAccess;

        if (value.Value == NetworkExposure.PcOnly)
        {
            // The port is closed even when a restart is still pending.
            FirewallManager.ClosePort();
            SettingsMessage = RestartNeeded
                ? "Access set to this-PC-only. Restart to stop listening on the network."
                : "Access set to this-PC-only.";
        }
        else
        {
            var includeInternet = value.Value == NetworkExposure.Public;
            // The false result is reported as a declined admin prompt, and the setting stays
            // saved.
            var opened = FirewallManager.OpenPort(_binding.Port, includeInternet);
            var scope = includeInternet ? "public (internet-facing)" : "the local network";
            SettingsMessage = !opened
                ? "Access changed, but the firewall rule wasn't added (admin prompt declined)."
                : RestartNeeded
                    ? $"Firewall opened for {scope} on port {_binding.Port}. Restart to start accepting connections."
                    : $"Now reachable from {scope} on port {_binding.Port} — firewall updated, applied immediately.";
        }

        // Refreshes the displayed bind scope, which depends on the new selection.
        OnPropertyChanged(nameof(ApiBindScope));

        // Server-side security alert.
        // Fire-and-forget — a failed delivery is the server's concern, not the user's.
        _license.NotifyAdminAsync(
            "security.network_exposure_changed",
            value.Value == NetworkExposure.PcOnly ? "info" : "warning",
            "E-DALTEDOR network access changed to '" + value.Display + "' on this device.",
            _options.Notifications.AdminAlertEmail,
            default, null);

        // The offer comes last, so settings, firewall and alert are already handled if the user
        // accepts.
        if (RestartNeeded && MessageBox.Show(
                "This change to who can reach the E-DALTEDOR takes effect after a restart.\n\nRestart PELTANIX ESDC now?",
                "Restart required", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
        {
            (Application.Current as App)?.RestartForSettings();
        }
    }

    /// <summary>
    /// Both tour properties go through the same refresh.
    /// </summary>
    partial void OnTourActiveChanged(bool value) => RaiseTourChanged();
    partial void OnTourIndexChanged(int value) => RaiseTourChanged();

    partial void OnSendDiagnosticsEnabledChanged(bool value)
    {
        if (_suppressDiagnosticsToggle) return; // we're loading the value at startup, not the user changing it
        try
        {
            // If saving throws, the toggle keeps its new value and only the message reports the
            // failure.
            AppSettingsWriter.SetSendDiagnostics(value);
            DiagnosticsMessage = value
                ? "Diagnostics on: warnings, errors and a status summary are sent to Defy support."
                : "Diagnostics off: nothing is sent unless you press \"Send logs to Defy\".";
        }
        catch (Exception ex)
        {
            DiagnosticsMessage = "Couldn't save the diagnostics setting: " + ex.Message;
        }
    }
}
