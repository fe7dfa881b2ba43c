/*
 * Watches removable drives in the background and runs the local audit on the chosen one. Every two
 * seconds it lists the mounted volumes and compares their serials with the previous poll. A newly
 * seen selected drive is audited at once, while any other new drive that was not declined is
 * offered for selection, and a pending audit runs if its drive is still mounted. Each audit opens
 * one card session, imports when a commands file exists, then always exports.
 */
using Daltedor.Configuration;
using Daltedor.Core.Fiscalization;
using Daltedor.SmartCard.SecureElement;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace Daltedor.Core.Audit;

public sealed class RemovableMediaAuditService(
    ISecureElementService secureElement,
    ILocalAuditService localAudit,
    AuditDriveSelection driveSelection,
    IOptions<DaltedorOptions> options,
    ILogger<RemovableMediaAuditService> logger) : BackgroundService
{
    /// <summary>
    /// Serials seen at the previous poll; only the polling loop reads or changes it.
    /// </summary>
    private readonly HashSet<uint> _known = [];

    protected override async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        // Drives already mounted at startup are seeded as known, so they are never treated as
        // insertions.
        foreach (var volume in RemovableVolume.List())
            _known.Add(volume.Serial);
        using var timer = new PeriodicTimer(TimeSpan.FromSeconds(2));
        while (await timer.WaitForNextTickAsync(stoppingToken).ConfigureAwait(false))
        {
            var current = RemovableVolume.List();
            foreach (var fresh in current.Where(v => !_known.Contains(v.Serial)))
                // Newly seen mounts are the only discovery signal: the selected drive is audited at once,
                // any other not-yet-declined drive is offered for selection.
                if (driveSelection.SelectedVolumeSerial == fresh.Serial)
                    RunAudit(fresh.RootPath);
                else if (!driveSelection.IsDeclined(fresh.Serial))
                    driveSelection.RaiseUnknownDriveInserted(fresh);
            // A pending audit runs only if its drive is among the volumes listed on this tick.
            if (driveSelection.TryTakePendingAudit(out var pending)
                && current.Any(v => v.Serial == pending.Serial))
                RunAudit(pending.RootPath);
            // Replacing the set on each tick makes a drive that is removed and reinserted count as
            // new again.
            _known.Clear();
            _known.UnionWith(current.Select(v => v.Serial));
        }
    }

    private void RunAudit(string root)
    {
        try
        {
            // One short-lived card connection per pass, released as soon as the audit is done.
            using var session = secureElement.OpenSession(options.Value.ReaderName);
            var uid = TaxCoreCertificate.Parse(session.ExportCertificate()).Uid;
            // Import runs first, and only when a commands file is at the root or in the UID
            // folder, the same two places Import searches. Export then writes from the queue as
            // Import left it.
            if (File.Exists(Path.Combine(root, uid + ".commands")) || File.Exists(Path.Combine(root, uid, uid + ".commands")))
            {
                var imported = localAudit.Import(session, root);
                logger.LogInformation("Automatic local-audit import from {Root}: {Count} command(s).", root, imported.CommandsProcessed);
            }
            var export = localAudit.Export(session, root);
            logger.LogInformation("Automatic local-audit export to {Root}: {Count} package(s).", root, export.PackagesExported);
        }
        catch (Exception ex)
        {
            // Background device arrival must never turn into an unhandled thread/UI exception; blank or
            // declined media is normal, while real SE errors stay visible in the service log.
            logger.LogWarning(ex, "Automatic local audit for removable media {Root} failed.", root);
        }
    }
}
