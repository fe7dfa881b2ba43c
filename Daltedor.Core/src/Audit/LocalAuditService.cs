/*
 * Moves a fiscal card's audit data to and from a drive folder. Export reads the card's certificate
 * for its UID, clears files an earlier export left, writes every ready queue package as numbered
 * JSON under per-UID folders, and writes an audit request file when the card's unaudited amount
 * and the cadence allow, saving a boundary of the covered invoice numbers. Import later reads that
 * UID's command file, runs the commands against the card and writes a results file. Only if the
 * card's amount fell does it delete the boundary's packages from the queue and the exported files
 * from the drive. The boundary store links the two calls, so Export has to run before the matching
 * Import.
 */
using Daltedor.Core.Commands;
using Daltedor.Core.Fiscalization;
using Daltedor.Core.Storage;
using Daltedor.SmartCard.SecureElement;
using Microsoft.Extensions.Logging;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Daltedor.Core.Audit;

/// <summary>Outcome of a <see cref="ILocalAuditService.Export"/> call.</summary>
public sealed record LocalAuditExportResult(string Uid, int PackagesExported, bool ArpWritten, string Directory);

/// <summary>Outcome of a <see cref="ILocalAuditService.Import"/> call.</summary>
public sealed record LocalAuditImportResult(string Uid, int CommandsProcessed, bool AmountReset, int PackagesDeleted);

/// <summary>
/// Local Audit (Rule-Book §13.3) for fully-offline stores: pending invoice packages and the
/// Proof-of-Audit request go out on removable media, and the eTax Core's signed answer comes back
/// the same way (<see href="../../docs/TAX-CORE-INTEGRATION.md">local-audit runbook</see>).
/// </summary>
public sealed class LocalAuditService : ILocalAuditService
{
    // Readable operational files (camelCase); the DB copies stay in the store's own shape.
    private static readonly JsonSerializerOptions WriteJson = new() { WriteIndented = true };
    /// <summary>
    /// Property-name case is ignored when reading, so command files load whatever casing their keys
    /// use.
    /// </summary>
    private static readonly JsonSerializerOptions ReadJson = new() { PropertyNameCaseInsensitive = true };

    private readonly IAuditQueue _queue;
    private readonly IAuditService _auditService;
    private readonly ICommandProcessor _commandProcessor;
    private readonly ILocalAuditBoundaryStore _boundaryStore;
    private readonly AuditCadence _cadence;
    private readonly IAuditEventLogStore _eventLog;
    private readonly ILogger<LocalAuditService> _logger;

    public LocalAuditService(
        IAuditQueue queue,
        IAuditService auditService,
        ICommandProcessor commandProcessor,
        ILocalAuditBoundaryStore boundaryStore,
        AuditCadence cadence,
        IAuditEventLogStore eventLog,
        ILogger<LocalAuditService> logger)
    {
        _queue = queue;
        _auditService = auditService;
        _commandProcessor = commandProcessor;
        _boundaryStore = boundaryStore;
        _cadence = cadence;
        _eventLog = eventLog;
        _logger = logger;
    }

    // ---------------------------------------------------------------------
    // Export — POS → removable media: packages + the (optional) ARP request
    // ---------------------------------------------------------------------
    public LocalAuditExportResult Export(ISecureElementSession session, string rootPath)
    {
        ArgumentNullException.ThrowIfNull(session);
        ArgumentException.ThrowIfNullOrWhiteSpace(rootPath);

        // The certificate supplies two things: the UID used for every file and folder name, and
        // the API URL that picks which queued packages belong to this environment. A missing URL
        // becomes an empty string.
        var taxCore = TaxCoreCertificate.Parse(session.ExportCertificate());
        var uid = taxCore.Uid;
        var environment = taxCore.TaxCoreApiUrl ?? string.Empty;
        var dir = Path.Combine(rootPath, uid);
        Directory.CreateDirectory(dir);

        // Each export builds the folder evidence from scratch, so deleted queue rows do not leave stale
        // package/proof files behind. This is intentionally scoped to the selected drive root.
        var cleanedDirs = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        // Each UID folder is cleaned once, before its first write in this pass. Cleaning it again
        // on a later package would delete files this same export just wrote. The card's own UID is
        // cleaned up front even when no package belongs to it, so its old ARP also goes.
        var removed = RemoveExportedFiles(rootPath, uid);
        cleanedDirs.Add(uid);

        // Every READY package — latest-pending counters included — so the eTax Core can rebuild
        // the POA's running-counter/amount records from complete per-UID evidence; the POS's own queue
        // window remains the minimum to RETAIN after the boundary applies.
        var packages = _queue.GetReadyForEnvironment(environment).OrderBy(p => p.Id).ToList();
        // Packages are ordered by Id first, so the sequence numbers in the file names follow queue
        // order.
        var exported = 0;

        // Per-UID sequence numbers for unambiguous multi-UID media.
        var byUid = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
        var seqByUid = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
        foreach (var p in packages)
        {
            var pUidDir = Path.Combine(rootPath, p.Uid);
            Directory.CreateDirectory(pUidDir);
            // HashSet.Add returns true only the first time a UID appears, so each other card's
            // folder is cleaned exactly once per export.
            if (cleanedDirs.Add(p.Uid))
                removed += RemoveExportedFiles(rootPath, p.Uid);

            // A missing key gives 0, so numbering starts at 1 for each UID. Three packages for UID
            // A and one for B become A-A-1, A-A-2, A-A-3 and B-B-1.
            var seq = seqByUid.GetValueOrDefault(p.Uid) + 1;
            seqByUid[p.Uid] = seq;
            var name = $"{p.Uid}-{p.Uid}-{seq}.json";
            File.WriteAllText(Path.Combine(pUidDir, name), JsonSerializer.Serialize(p.ToRequest(), WriteJson));
            exported++;
            // Invoice numbers are grouped by UID so the boundary below can take just this card's
            // list.
            if (!byUid.TryGetValue(p.Uid, out var numbers))
                byUid[p.Uid] = numbers = [];
            numbers.Add(p.InvoiceNumber);
        }

        // The audit REQUEST — only when sales since the last audit have built up (a CLOSED store
        // carries over its $0 amount, so no audit is generated). The SE reports the accurate
        // SaleAndRefund amount; drive the ARP off THAT, not the host's running counter.
        var arpWritten = false;
        // The card's raw amount decides whether anything is unaudited; zero or less never starts a
        // new request.
        var amounts = session.GetAmountStatus();
        if (amounts.SaleRefundRaw > 0 && _cadence.MayStart(AuditCadence.MinBetweenStarts))
        {
            var proof = _auditService.BuildProofRequest(session);
            // The boundary pairs the request with the invoice numbers exported for this card in
            // this pass, or an empty list if none were. Import later deletes only those.
            var boundary = new LocalAuditBoundary(proof,
                byUid.TryGetValue(uid, out var nums) ? (IReadOnlyList<string>)nums : []);
            File.WriteAllText(Path.Combine(dir, uid + ".arp"), JsonSerializer.Serialize(proof, WriteJson));
            // Import reads this saved boundary back to decide which queue packages to delete and
            // then clears it.
            _boundaryStore.Save(uid, boundary);
            _cadence.MarkStarted(uid, amounts.SaleRefund); // the card's own number — used for the ~95% advisory
            _eventLog.Record(uid, AuditEventKind.Started,
                $"Local Audit Start accepted (SE amount {amounts.SaleRefund:C}/{amounts.Limit:C}); polling for the POA.");
            arpWritten = true;
        }
        else if (_boundaryStore.Get(uid) is { } outstanding)
        {
            // An audit is already pending (this one's request wasn't collected back, or the card is
            // awaiting FRCS's proof): re-export the SAME stored request. The eTax Core's replay guard
            // accepts it (idempotent); minting a second one would strand its own boundary.
            File.WriteAllText(Path.Combine(dir, uid + ".arp"), JsonSerializer.Serialize(outstanding.Proof, WriteJson));
            arpWritten = true;
            _logger.LogInformation("Local export: reused the outstanding ARP for {Uid} — a Proof-of-Audit is already pending.", uid);
        }
        else if (amounts.SaleRefundRaw <= 0)
            _logger.LogInformation("Local export: Start Audit skipped for {Uid} — nothing unaudited (SE amount $0.00).", uid);
        else
            _logger.LogInformation(
                _cadence.AwaitingProof
                    ? "Local export: no audit request (ARP) written for {Uid} — an online audit started at {LastStart:HH:mm} UTC is still waiting for FRCS's proof, and a second Start isn't allowed. The invoice packages are still exported; once that audit completes, export again to include an ARP."
                    : "Local export: no audit request (ARP) written for {Uid} — the last Start Audit was at {LastStart:HH:mm} UTC, under {Minutes} min ago, so a new one isn't allowed yet. The invoice packages are still exported; export again after that to include an ARP.",
                uid, _cadence.LastStartUtc, (int)AuditCadence.MinBetweenStarts.TotalMinutes);

        // The removed count covers old files deleted from every UID folder touched in this pass,
        // not only this card's.
        _logger.LogInformation(
            "Local audit export for {Uid}: {Count} package(s) across {UidCount} card(s), arp={Arp} → {Dir} (replaced {Stale} file(s) from an earlier export)",
            uid, exported, byUid.Count, arpWritten, rootPath, removed);
        // The returned directory is this card's own folder, even when packages for other UIDs went
        // to sibling folders.
        return new LocalAuditExportResult(uid, exported, arpWritten, dir);
    }

    // ---------------------------------------------------------------------
    // Import — removable media → POS: execute the verified Proof-of-Audit
    // ---------------------------------------------------------------------
    public LocalAuditImportResult Import(ISecureElementSession session, string rootPath)
    {
        ArgumentNullException.ThrowIfNull(session);
        ArgumentException.ThrowIfNullOrWhiteSpace(rootPath);

        // Only the UID is needed here, since the command lookup, the filtering and the output
        // names all key on it.
        var uid = TaxCoreCertificate.Parse(session.ExportCertificate()).Uid;
        // Flat files at the root, like the .json packages — with the per-UID folder as fallback.
        var commandsFile = new[] { Path.Combine(rootPath, uid + ".commands"), Path.Combine(rootPath, uid, uid + ".commands") }.FirstOrDefault(File.Exists)
            ?? throw new FileNotFoundException($"No '{uid}.commands' file found at {rootPath} (or {rootPath}\\{uid}).");
        // A null JSON body becomes an empty batch, and commands addressed to any other UID are
        // dropped before processing.
        var commands = (JsonSerializer.Deserialize<DaltedorCommand[]>(File.ReadAllText(commandsFile), ReadJson) ?? [])
            .Where(c => string.Equals(c.Uid, uid, StringComparison.OrdinalIgnoreCase))
            .ToList();

        // Only the POA apply (SetAuditData) resets the host's amount — measure it across the whole
        // batch rather than trusting the return value of any one command kind.
        var before = session.GetAmountStatus();
        // Amounts are read immediately before and after the whole batch, so the reset test
        // reflects every command together.
        var results = _commandProcessor.Process(commands, uid, session);
        var after = session.GetAmountStatus();
        // A reset means a strict drop. A raw amount of 1200 before and 0 after gives true, while
        // an unchanged amount gives false and skips every reset-dependent step below.
        var reset = after.SaleRefundRaw < before.SaleRefundRaw;
        if (reset)
        {
            _cadence.MarkProofApplied();
            _eventLog.Record(uid, AuditEventKind.ProofApplied,
                $"Proof-of-Audit applied (Local Audit); unaudited amount on the card is now {after.SaleRefund:C} (was {before.SaleRefund:C}).");
        }

        // Command Execution Results — so FRCS can see WHY a command didn't take (Rule-Book §13.3.2).
        var resultFile = results
            .Select(r => new CommandExecutionResultFile(r.CommandId, r.Success, DateTime.Now.ToString("yyyy-MM-ddTHH:mm:sszzz")))
            .ToArray();
        // Results go to the drive root with one entry per processed command, stamped in local time
        // with its UTC offset. An existing results file is overwritten.
        File.WriteAllText(Path.Combine(rootPath, uid + ".results"), JsonSerializer.Serialize(resultFile, WriteJson));

        var deleted = 0;
        if (reset)
        {
            // Cross-check THEN clear: only the packages recorded in the audit boundary are deleted;
            // never delete whole UID groups or silently substitute UID-only matching.
            if (_boundaryStore.Get(uid) is { } boundary)
            {
                // Matching is by invoice number, ignoring case, and only among this card's ready
                // packages. Packages queued after the export are not in the set and stay.
                var covered = boundary.InvoiceNumbers.ToHashSet(StringComparer.OrdinalIgnoreCase);
                foreach (var p in _queue.GetReady(uid).Where(p => covered.Contains(p.InvoiceNumber)))
                {
                    _queue.Remove(p);
                    deleted++;
                }
                // Clearing the boundary after the deletions means no outstanding request remains
                // for the next export to reuse.
                _boundaryStore.Clear(uid);
            }
            else
            {
                _logger.LogWarning("Local audit import for {Uid}: proof accepted but no recorded audit boundary — nothing deleted rather than guessing.", uid);
            }
        }

        // The command file is single-use: if it's left behind, the next export ships it again and FRCS replays
        // the same Proof-of-Audit. Delete it from the media; then drop the audited files too, so the next export
        // doesn't carry the tax office's own consumed files back out.
        TryDelete(commandsFile);
        // Exported files are removed only after a reset; otherwise they stay on the drive for
        // another attempt.
        var audited = reset ? RemoveExportedFiles(rootPath, uid) : 0;
        _logger.LogInformation(
            "Local audit import for {Uid}: {Cmds} command(s), reset={Reset}, deleted {Del} package(s); removed the commands file{Usb} from the media.",
            uid, results.Count, reset, deleted, audited > 0 ? $" and {audited} audited file(s)" : "");
        // CommandsProcessed counts the results the processor returned, not the commands read from
        // the file.
        return new LocalAuditImportResult(uid, results.Count, reset, deleted);
    }

    /// <summary>"Command Execution Result" entry.</summary>
    private sealed record CommandExecutionResultFile(
        [property: JsonPropertyName("commandId")] Guid CommandId,
        [property: JsonPropertyName("success")] bool Success,
        [property: JsonPropertyName("dateAndTime")] string DateAndTime);

    /// <summary>
    /// Removes every file this tool exported for this UID — the package files and the ARP.
    /// Wide pattern (not exact names) so every earlier package file is cleaned up, whatever its sequence number.
    /// </summary>
    private int RemoveExportedFiles(string rootPath, string uid)
    {
        var dir = Path.Combine(rootPath, uid);
        // A missing folder means nothing was exported there, so the count is 0.
        if (!Directory.Exists(dir)) return 0;
        var removed = 0;
        // The ARP path is appended whether or not it exists, which is why each file is checked
        // before deleting and counting.
        foreach (var file in Directory.EnumerateFiles(dir, uid + "-" + uid + "-*.json")
                     .Append(Path.Combine(dir, uid + ".arp")))
            if (File.Exists(file) && TryDelete(file)) removed++;
        return removed;
    }

    private bool TryDelete(string file)
    {
        // A failed delete is logged and returned as false instead of thrown, so one locked file
        // does not abort an export or import.
        try { File.Delete(file); return true; }
        catch (Exception ex)
        {
            _logger.LogWarning("Could not remove {File} from the audit media ({Message}). Delete it by hand.", file, ex.Message);
            return false;
        }
    }
}
