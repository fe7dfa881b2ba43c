/*
 * Drives the main window's state for PIN checks, period reports, the audit status panel, tax rates
 * and local audit import. Each command sets a busy flag and a status text, awaits a call on _api,
 * turns the returned code or JSON into display strings and bound collections, and clears the busy
 * flag in finally. PIN verification, audit runs and successful tax-rate resyncs all end by
 * awaiting RefreshStatusAsync. Fields that remember the previous reading (_reportVersion,
 * _prevAwaitingProof, _pinLockNotified, _localImportDoneUtc) make late results get dropped and
 * make notifications fire once per change rather than on every poll.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System.Text.Json;
using Daltedor.Core.Audit;
using Daltedor.Core.Storage;
using Microsoft.Extensions.Logging;

namespace Daltedor.App;

public partial class MainViewModel : ObservableObject
{
    public async Task VerifyPinAsync(string pin)
    {
        // A blank or whitespace PIN is rejected here without any call to the device.
        if (string.IsNullOrWhiteSpace(pin)) { PinMessageIsError = true; PinMessage = "Enter a PIN."; return; }
        PinBusy = true; PinMessageIsError = false;
        // The waiting text is chosen before the call, so the user already sees the
        // administrator-prompt warning while the verification is in flight.
        PinMessage = RequiresElevation()
            ? "Verifying on the Secure Element… too many recent wrong PINs — a Windows " +
              "administrator prompt may appear; approve it to continue."
            : "Verifying on the Secure Element…";
        try
        {
            var code = await _api.VerifyPinAsync(pin);
            // Only "0100" counts as success; every other code, including ones the switch does not
            // know, is shown as an error, and unknown codes appear raw after "PIN response: ".
            PinMessageIsError = code != "0100";
            PinMessage = code switch
            {
                "0100" => "PIN verified — signing unlocked for this session (tax rates synced).",
                "2100" => "Wrong PIN.",
                "2110" => "Too many wrong PINs — a Windows administrator must approve the next attempt (declined, timed out, or no card).",
                "1300" => "No Secure Element present.",
                _ => "PIN response: " + code,
            };
            // The lock flag is recomputed after every answered attempt, so an attempt that crosses
            // the lockout limit notifies at once. When the call throws, this step and the status
            // refresh are skipped.
            UpdatePinLockState();
            await RefreshStatusAsync();
        }
        catch (Exception ex) { PinMessageIsError = true; PinMessage = "PIN verification failed: " + ex.Message; }
        finally { PinBusy = false; }
    }

    /// <summary>
    /// An empty CardUid or the "—" value skips the lockout lookup and gives false, so no card means
    /// no elevation warning.
    /// </summary>
    private bool RequiresElevation() =>
        !string.IsNullOrEmpty(CardUid) && CardUid != "—" && _pinLockout.RequiresElevation(CardUid);

    /// <summary>
    /// The notification fires only on the change into the locked state. _pinLockNotified stays true
    /// while locked and is reset once unlocked, so a later lockout notifies again.
    /// </summary>
    private void UpdatePinLockState()
    {
        var locked = RequiresElevation();
        PinLocked = locked;
        if (locked && !_pinLockNotified)
        {
            _pinLockNotified = true;
            NotificationRequested?.Invoke(
                "PIN attempts running low",
                "Too many wrong PINs for this card. The next attempt will show a Windows " +
                "administrator approval prompt on this screen before it's tried.");
        }
        else if (!locked)
        {
            _pinLockNotified = false;
        }
    }

    // ── invoices ───────────────────────────────────

    public ObservableCollection<SignedInvoiceVm> SignedInvoices { get; } = new();
    public bool NoHistory => SignedInvoices.Count == 0;

    // ── reports ────────────────────────────────────

    public ObservableCollection<string> ReportPeriods { get; } = new(
        new[] { "Today", "Yesterday", "Last 7 days", "Last 30 days", "This month", "This year", "Custom" });
    /// <summary>
    /// Uses the same labels as ReportPeriods. PeriodRange matches these exact strings, so a label
    /// that matches no case there falls through to the Last 7 days range.
    /// </summary>
    public ObservableCollection<ReportPeriodVm> ReportPeriodPills { get; } = new(
        new[] { "Today", "Yesterday", "Last 7 days", "Last 30 days", "This month", "This year", "Custom" }
            .Select(l => new ReportPeriodVm(l)));

    public bool IsCustomReportPeriod => SelectedReportPeriod == "Custom";

    /// <summary>
    /// A null parameter leaves the current period unchanged.
    /// </summary>
    [RelayCommand]
    private void SelectReportPeriod(ReportPeriodVm? period)
    {
        if (period != null) SelectedReportPeriod = period.Label;
    }

    public ObservableCollection<ReportStat> ReportSummary { get; } = new();
    public ObservableCollection<CountTotalRow> ReportByType { get; } = new();
    public ObservableCollection<CountTotalRow> ReportByTransaction { get; } = new();
    public ObservableCollection<TaxRow> ReportTaxes { get; } = new();
    public ObservableCollection<CountTotalRow> ReportPayments { get; } = new();
    public ObservableCollection<ItemRow> ReportItems { get; } = new();

    // The period selector works in local calendar days; the API works in UTC instants.
    private (DateTime From, DateTime ToExclusive) PeriodRange()
    {
        // Each range is a half-open pair of local midnights. Example for 31 May: "Last 30 days"
        // gives 1 May to 1 June (31 days including today), the default gives 24 May to 1 June, and
        // "This month" gives 1 May to 1 June. Custom dates default to today when null, drop their
        // time, and get one day added to the end, so From 10 and To 10 covers one day while To 9
        // makes the end equal the start.
        var today = DateTime.Today;
        return SelectedReportPeriod switch
        {
            "Today" => (today, today.AddDays(1)),
            "Yesterday" => (today.AddDays(-1), today),
            "Last 30 days" => (today.AddDays(-30), today.AddDays(1)),
            "This month" => (new DateTime(today.Year, today.Month, 1), today.AddDays(1)),
            "This year" => (new DateTime(today.Year, 1, 1), today.AddDays(1)),
            "Custom" => (
                (ReportCustomFrom ?? today).Date,
                (ReportCustomTo ?? today).Date.AddDays(1)),
            _ => (today.AddDays(-7), today.AddDays(1)), // Last 7 days
        };
    }

    [RelayCommand]
    private async Task RunReport()
    {
        // Every run takes a new number. A slower earlier request sees a different _reportVersion
        // and drops its result, its error and its busy reset, so only the latest run writes to the
        // screen.
        var version = ++_reportVersion;
        var (from, to) = PeriodRange();
        ClearReport();
        // The end shown is ToExclusive minus one day, so the label names the last date included.
        ReportRange = $"{from:ddd dd MMM yyyy}  →  {to.AddDays(-1):ddd dd MMM yyyy}";
        if (to <= from)
        {
            ReportBusy = false; ReportState = "Error"; ReportError = "The end date is before the start date. Pick a later end date.";
            return;
        }
        // The limit counts days of the half-open span, so "This year" on 31 December (365 or 366
        // days) passes, while a custom span over 400 days is refused before any request.
        if ((to - from).TotalDays > 400)
        {
            ReportBusy = false; ReportState = "Error";
            ReportError = "Pick a range of a year or less. For longer periods, export each year to Excel.";
            return;
        }
        ReportBusy = true; ReportState = "Loading";
        try
        {
            // Local midnights become UTC instants through ToUniversalTime, so the request covers
            // the local calendar days.
            var report = await _api.GetReportAsync("detailed", from.ToUniversalTime(), to.ToUniversalTime());
            if (version != _reportVersion) return; // superseded while in flight
            PopulateReport(report, from, to);
            ReportState = ReportHasData ? "Ready" : "Empty";
        }
        catch (Exception ex)
        {
            if (version != _reportVersion) return;
            _logger.LogDebug(ex, "Report query failed");
            ReportState = "Error";
            // HttpRequestException and TaskCanceledException are both treated as the service not
            // answering. Any other exception shows its own message in brackets.
            ReportError = ex is HttpRequestException or TaskCanceledException
                ? "Couldn't load the report: the ESDC service didn't answer. It may still be starting; try again in a moment."
                : "Couldn't build the report (" + ex.Message + ").";
        }
        finally
        {
            // Only the latest run clears ReportBusy, so an older run that finishes late does not
            // hide the newer run's busy state.
            if (version == _reportVersion) ReportBusy = false;
        }
    }

    /// <summary>
    /// Empties every report table and resets the data flag and texts; ReportState and ReportRange
    /// are left for the caller to set.
    /// </summary>
    private void ClearReport()
    {
        ReportSummary.Clear(); ReportByType.Clear(); ReportByTransaction.Clear();
        ReportTaxes.Clear(); ReportPayments.Clear(); ReportItems.Clear();
        ReportHasData = false; ReportError = ReportItemsNote = ReportStatus = string.Empty;
    }

    private void PopulateReport(System.Text.Json.JsonElement r, DateTime from, DateTime to)
    {
        // Starts from empty tables so it can be called on its own. A JSON value that is not an
        // object, such as null or an array, is shown as no data.
        ClearReport();
        if (r.ValueKind != System.Text.Json.JsonValueKind.Object)
        {
            ReportHasData = false; ReportStatus = "No data for this period.";
            return;
        }
        ReportRange = $"{from:ddd dd MMM yyyy}  →  {to.AddDays(-1):ddd dd MMM yyyy}";
        var count = Int(r, "totalInvoices");
        ReportSummary.Add(new("Invoices", count.ToString(), false));
        ReportSummary.Add(new("Gross sales", "$" + Dec(r, "grossSales").ToString("N2"), false));
        // Refunds are shown as an absolute value with a minus sign and the highlight flag set, so
        // -12.5 and 12.5 both display as −$12.50. Zero shows as $0.00 without the flag.
        var refunds = Math.Abs(Dec(r, "refunds"));
        ReportSummary.Add(new("Refunds", (refunds > 0 ? "−$" : "$") + refunds.ToString("N2"), refunds > 0));
        ReportSummary.Add(new("Net turnover", "$" + Dec(r, "netTurnover").ToString("N2"), false));
        ReportSummary.Add(new("Total tax", "$" + Dec(r, "totalTax").ToString("N2"), false));
        ReportSummary.Add(new("Net of tax", "$" + Dec(r, "netOfTax").ToString("N2"), false));

        foreach (var row in Arr(r, "byInvoiceType")) ReportByType.Add(CountRow(row));
        foreach (var row in Arr(r, "byTransaction")) ReportByTransaction.Add(CountRow(row));
        foreach (var row in Arr(r, "payments")) ReportPayments.Add(CountRow(row));
        foreach (var t in Arr(r, "taxes"))
        {
            // categoryType defaults to 0 when it is missing or not an Int32. Only type 2 prints
            // the rate without a percent sign: a rate of 12.50 shows as "12.5" for type 2 and
            // "12.5%" otherwise, because "0.##" drops trailing zeros.
            var type = t.TryGetProperty("categoryType", out var ct) && ct.TryGetInt32(out var ctv) ? ctv : 0;
            var rate = type == 2 ? Dec(t, "rate").ToString("0.##") : Dec(t, "rate").ToString("0.##") + "%";
            ReportTaxes.Add(new(Str(t, "label", "—"), Str(t, "category", "—"), rate, Dec(t, "taxAmount"), Int(t, "invoiceCount")));
        }
        // All items are sorted by total, highest first, before the first 50 are kept. The note
        // uses the full count, so 73 items gives "Top 50 of 73 items by total".
        var items = Arr(r, "items").Select(i => new ItemRow(
            Str(i, "name", "—"), Dec(i, "quantity"), Dec(i, "total"))).OrderByDescending(i => i.Total).ToList();
        foreach (var i in items.Take(50)) ReportItems.Add(i);
        ReportItemsNote = items.Count > 50 ? $"Top 50 of {items.Count} items by total. Export to Excel for all of them." : string.Empty;
        // The data flag depends only on totalInvoices, so a period whose count is 0 ends as
        // "Empty" in RunReport even if other sections have rows.
        ReportHasData = count > 0;
        ReportStatus = count == 0
            ? "No fiscalized invoices in this period."
            : $"{count} invoice(s) · first {Str(r, "firstInvoiceNumber", "—")} · last {Str(r, "lastInvoiceNumber", "—")}";
    }

    private static CountTotalRow CountRow(System.Text.Json.JsonElement r) =>
        new(Str(r, "name", "—"), Int(r, "count"), Dec(r, "total"));

    /// <summary>
    /// A missing property or a non-array value gives an empty sequence, so an absent section leaves
    /// its table empty instead of throwing.
    /// </summary>
    private static IEnumerable<System.Text.Json.JsonElement> Arr(System.Text.Json.JsonElement e, string prop) =>
        e.TryGetProperty(prop, out var v) && v.ValueKind == System.Text.Json.JsonValueKind.Array
            ? v.EnumerateArray()
            : Enumerable.Empty<System.Text.Json.JsonElement>();

    /// <summary>
    /// Recomputes PeriodRange when clicked, so the export follows the current selection even if the
    /// report on screen is older. The local HHmmss time in the file name keeps exports made in
    /// different seconds from replacing each other.
    /// </summary>
    [RelayCommand]
    private async Task ExportReportExcel()
    {
        ReportBusy = true; ReportStatus = "Building Excel workbook…";
        try
        {
            var (from, to) = PeriodRange();
            var bytes = await _api.DownloadReportExcelAsync(from.ToUniversalTime(), to.ToUniversalTime());
            var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "PELTANIX ESDC", "Reports");
            Directory.CreateDirectory(folder);
            var path = Path.Combine(folder, $"PELTANIX ESDC report {from:yyyy-MM-dd} to {to.AddDays(-1):yyyy-MM-dd} ({DateTime.Now:HHmmss}).xlsx");
            await File.WriteAllBytesAsync(path, bytes);
            ReportStatus = "Saved to " + path;
            // Opening the file in its default app is best effort. If that throws, the file stays
            // saved and only the status text changes.
            try { System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(path) { UseShellExecute = true }); }
            catch { ReportStatus = "Saved to " + path + " (no app is set to open .xlsx files)."; }
        }
        catch (Exception ex) { ReportStatus = "Excel export failed: " + ex.Message; }
        finally { ReportBusy = false; }
    }

    // ── audit ──────────────────────────────────────
    public bool HasCardLockedMessage => CardLockedMessage.Length > 0;

    /// <summary>
    /// The in-progress banner is hidden whenever a card-locked message is set, so only one of the
    /// two shows at a time.
    /// </summary>
    public bool ShowAuditInProgressBanner =>
        AuditInProgress && !HasCardLockedMessage;

    public bool HasTimeZoneWarning => TimeZoneWarning.Length > 0;

    /// <summary>
    /// ClearCachedData makes TimeZoneInfo.Local re-read the Windows setting, so a zone change made
    /// while the app runs is seen on the next status poll. It compares the current UTC offsets, not
    /// zone ids, so any zone with the same offset right now gives no warning. If the zone id is not
    /// found or any lookup throws, it returns empty and no warning appears.
    /// </summary>
    internal static string ComputeTimeZoneWarning()
    {
        try
        {
            TimeZoneInfo.ClearCachedData();
            var fiji = TimeZoneInfo.FindSystemTimeZoneById("Fiji Standard Time");
            var asOf = DateTime.UtcNow;
            var local = TimeZoneInfo.Local;
            if (local.GetUtcOffset(asOf) == fiji.GetUtcOffset(asOf))
                return string.Empty;
            return "This computer's time zone is " + local.DisplayName + ", not Fiji. " +
                   "Invoices may get the wrong date or tax rate. Set Windows to (UTC+12:00) Fiji " +
                   "in Settings → Time & language → Date & time.";
        }
        catch
        {
            return string.Empty;
        }
    }

    public ObservableCollection<AuditEventVm> AuditHistory { get; } = new();
    public bool HasAuditHistory => AuditHistory.Count > 0;

    private async Task RefreshAuditStatusAsync()
    {
        try
        {
            // An empty CardUid or "—" is sent as null. Any exception in this method, including a
            // missing or wrongly typed JSON property, is swallowed and leaves the earlier values
            // on screen.
            var s = await _api.GetAuditStatusAsync(
                CardUid is "—" or "" ? null : CardUid);
            AuditQueued = s.TryGetProperty("queuedPackages", out var q) ? q.GetInt32() : 0;
            var awaiting = Bool(s, "awaitingProof");
            AuditInProgress = awaiting;
            DateTime? lastStart = null;
            if (s.TryGetProperty("lastAuditStartUtc", out var ls)
                && ls.ValueKind == System.Text.Json.JsonValueKind.String
                && ls.TryGetDateTime(out var lsDt))
                lastStart = lsDt;
            // A restart means proof was awaited on both this poll and the previous one, and the
            // reported start time moved later. Example: a start of 10:00 on one poll and 10:12 on
            // the next, with awaitingProof true both times, counts as a restart.
            var restarted = awaiting && _prevAwaitingProof == true
                            && lastStart != null
                            && _prevAuditLastStartUtc != null
                            && lastStart > _prevAuditLastStartUtc;
            // _prevAwaitingProof is null until the first successful poll, so the first reading
            // only sets the baseline. After that, a change in awaitingProof gives the start or
            // complete notice, and a restart notifies only when that flag did not change.
            if (_prevAwaitingProof != null && _prevAwaitingProof != awaiting)
            {
                if (awaiting)
                    NotificationRequested?.Invoke("Audit in progress",
                        "A fiscal audit is running — please don't shut down or power off " +
                        "the computer. It finishes automatically.");
                else
                    NotificationRequested?.Invoke("Audit complete",
                        "The fiscal audit finished — it's now safe to shut down if needed.");
            }
            else if (restarted)
            {
                NotificationRequested?.Invoke("Audit restarted",
                    "The previous audit proof didn't arrive in time and the card is still near " +
                    "its limit, so a new audit was started to catch up. This is normal — please " +
                    "don't shut down or power off the computer.");
            }
            // Stored after the comparisons so the next poll compares against this one.
            _prevAwaitingProof = awaiting;
            _prevAuditLastStartUtc = lastStart;
            _auditAwaitingProof = awaiting;
            _auditLastStartUtc = lastStart;
            _nextStartAllowedUtc = s.TryGetProperty("nextStartAllowedUtc", out var ns)
                                   && ns.ValueKind == System.Text.Json.JsonValueKind.String
                                   && ns.TryGetDateTime(out var nsDt)
                ? nsDt
                : null;
            _localArpPending = Bool(s, "localArpPending");
            UpdateLocalExportGate();

            AuditPending = awaiting
                ? (restarted ? "Yes — restarted (previous proof was superseded)" : "Yes — awaiting Proof-of-Audit")
                : "No";
            // The first matching case wins: a required PIN with amount used, then a restart,
            // awaiting proof, nothing used, queued packages, and otherwise Monitoring.
            RemoteAuditState = PinRequired && AmountUsed > 0
                ? "Needs PIN"
                : restarted
                    ? "Restarted (awaiting new proof)"
                    : awaiting
                        ? "Awaiting proof"
                        : AmountUsed <= 0
                            ? "Up to date"
                            : AuditQueued > 0 ? "Submitting" : "Monitoring";
            // Minutes are truncated, so 29.9 minutes counts as 29 and does not yet set
            // CardLockedNeedsHelp at the 30-minute mark.
            var minutesAwait = awaiting && lastStart is { } ls0
                ? (int)(DateTime.UtcNow - ls0).TotalMinutes
                : 0;
            CardLockedNeedsHelp = AmountLocked && awaiting && minutesAwait >= 30;
            // Empty when the card is not locked. Otherwise the text follows the first true case:
            // PIN required, waiting 30 minutes or more, awaiting proof, records still queued, or a
            // new audit starting.
            CardLockedMessage = !AmountLocked
                ? string.Empty
                : PinRequired
                    ? "The card is full and locked. Enter the card PIN so the audit can run and unlock it."
                    : CardLockedNeedsHelp
                        ? $"The card is full and locked. FRCS has not confirmed the audit after " +
                          $"{minutesAwait} minutes. Keep the computer online; it keeps retrying. " +
                          "If this lasts more than a few hours, press Get help."
                        : awaiting
                            ? "The card is full and locked. Waiting for FRCS to confirm the audit " +
                              "(usually 1–10 minutes). Keep the card in the reader and the computer online."
                            : AuditQueued > 0
                                ? $"The card is full and locked. Sending {AuditQueued} invoice record(s) " +
                                  "to FRCS before the audit can start. Keep the computer online."
                                : "The card is full and locked. Starting an audit to unlock it.";
            TimeZoneWarning = ComputeTimeZoneWarning();

            var lastStartLocal = lastStart?.ToLocalTime();
            AuditLastStart = lastStartLocal?.ToString("HH:mm:ss") ?? "none yet";
            // A missing last start with amount used gives "Within a minute". A locked card gives
            // "Due now" without waiting for the interval.
            if (awaiting)
            {
                AuditNext = restarted
                    ? "Restarted · waiting for FRCS"
                    : "Waiting for FRCS (~10 min)";
            }
            else if (AmountUsed <= 0)
            {
                AuditNext = "Not needed";
            }
            else if (lastStartLocal is not { } last)
            {
                AuditNext = "Within a minute";
            }
            else if (AmountLocked)
            {
                AuditNext = "Due now";
            }
            else
            {
                // The next audit is due 10 minutes after the last start when AmountFraction is at
                // least 0.75, otherwise 30. Example: last start 14:00 with 0.8 gives 14:10; at
                // 14:03:30 it shows "14:10:00  (~7 min)", because 6.5 minutes rounds up.
                var dueIn = AmountFraction >= 0.75 ? AuditCadence.MinBetweenStarts : TimeSpan.FromMinutes(30);
                var next = last + dueIn;
                AuditNext = next <= DateTime.Now
                    ? "Due now"
                    : $"{next:HH:mm:ss}  (~{Math.Max(0, (int)Math.Ceiling((next - DateTime.Now).TotalMinutes))} min)";
            }
        }
        catch
        {
        }
    }

    [RelayCommand]
    private async Task RunAudit()
    {
        AuditBusy = true;
        AuditResult = "Running proof-of-audit cycle…";
        try
        {
            var r = await _api.RunAuditAsync();
            var reset = Bool(r, "amountReset");
            // The before and after amounts are read with Str and fall back to "?", and the hint
            // goes on a second line. The status is refreshed only when the call succeeds.
            AuditResult =
                $"packages submitted: {Int(r, "packagesSubmitted")} · proof received: {Bool(r, "proofReceived")} · " +
                $"amount {Str(r, "amountUsedBefore", "?")} → {Str(r, "amountUsedAfter", "?")} · reset: {reset}\n" +
                Str(r, "hint", string.Empty);
            await RefreshStatusAsync();
        }
        catch (Exception ex) { AuditResult = "Audit failed: " + ex.Message; }
        finally { AuditBusy = false; }
    }

    private void UpdateTaxRateRows(List<TaxRateRow> rows)
    {
        // The bound collection is replaced only when the count, or a label or rate at the same
        // position, differs, so an unchanged poll does not rebuild the list. Example: group 3 with
        // one row gives "Group #3 · 1 rate"; a positive id with no rows gives "no rates"; an id of
        // zero or less with no rows gives the not-provisioned text.
        if (rows.Count != TaxRateRows.Count || rows.Where((t, i) => t.Label != TaxRateRows[i].Label || t.Rate != TaxRateRows[i].Rate).Any())
            TaxRateRows = new ObservableCollection<TaxRateRow>(rows);
        TaxRatesSummary = rows.Count > 0
            ? $"Group #{TaxGroupId} · {rows.Count} rate{(rows.Count == 1 ? "" : "s")}"
            : TaxGroupId > 0
                ? $"Group #{TaxGroupId} · no rates"
                : "Not provisioned — verify PIN to load rates";
    }

    [RelayCommand]
    private async Task ResyncTaxRates()
    {
        TaxResyncBusy = true;
        TaxResyncMessage = "Resyncing tax rates from TaxCore…";
        try
        {
            // On success, rateCount is read from the body when present; an unparsable body or a
            // missing field gives the plain message. On failure, the body's message text replaces
            // the default one, and the status refresh runs only after success.
            var (ok, body) = await _api.ResyncTaxRatesAsync();
            if (ok)
            {
                var rateCount = 0;
                try
                {
                    var doc = JsonSerializer.Deserialize<JsonElement>(body);
                    if (doc.TryGetProperty("rateCount", out var rc)) rateCount = rc.GetInt32();
                }
                catch { }
                TaxResyncMessage = rateCount > 0
                    ? $"Tax rates resynced — {rateCount} rate{(rateCount == 1 ? "" : "s")} loaded."
                    : "Tax rates resynced.";
                await RefreshStatusAsync();
            }
            else
            {
                var message = "Resync failed. Verify the PIN first, then try again.";
                try
                {
                    var doc = JsonSerializer.Deserialize<JsonElement>(body);
                    if (doc.TryGetProperty("message", out var msg)) message = msg.GetString() ?? message;
                }
                catch { }
                TaxResyncMessage = message;
            }
        }
        catch (Exception ex) { TaxResyncMessage = "Resync failed: " + ex.Message; }
        finally { TaxResyncBusy = false; }
    }

    /// <summary>
    /// A proof counts as local only for the ProofApplied kind with "Local Audit" in its message, in
    /// any case; a null message gives false.
    /// </summary>
    private static bool IsLocalProof(string kind, string message) =>
        kind == "ProofApplied" && (message?.Contains("Local Audit", StringComparison.OrdinalIgnoreCase) ?? false);

    // Shows the success card as soon as a newly imported local proof appears.
    private void TrackLocalImport(DateTime? newestLocalProofUtc)
    {
        // The first call only records the newest local proof time, so proofs already in the
        // history at startup show no card. Later, any different non-null time counts as a new
        // import. It is shown only while no audit command is busy, but the time is recorded either
        // way.
        var newlyImported = _auditHistoryLoaded
                            && newestLocalProofUtc != null
                            && newestLocalProofUtc != _localImportDoneUtc;
        _localImportDoneUtc = newestLocalProofUtc;
        _auditHistoryLoaded = true;
        if (newlyImported && !AuditBusy)
            ShowLocalImportDone(automatic: true);
    }

    private void ShowLocalImportDone(bool automatic)
    {
        // The time is the recorded proof time in local HH:mm, or "—" when none is known; automatic
        // chooses the "Commands imported" title over "Already imported".
        var stamp = _localImportDoneUtc?.ToLocalTime().ToString("HH:mm") ?? "—";
        ShowLocalAuditResult("Success", automatic ? "Commands imported" : "Already imported",
            $"PELTANIX ESDC applied the commands from FRCS automatically when the drive was " +
            $"inserted, at {stamp}, and removed the file from the drive. The audit is complete; " +
            $"there is nothing more to import.");
    }

    private void UpdateLocalImportGate()
    {
        // Calls within 1.5 seconds of the last check return early and keep the previous permission
        // and hint. The time is stored before the file check, so a failing check still waits out
        // the interval.
        if (DateTime.UtcNow - _lastImportCheckUtc < TimeSpan.FromSeconds(1.5)) return;
        _lastImportCheckUtc = DateTime.UtcNow;
        var cardUid = CardUid;
        var drive = SelectedAuditDrive;
        if (drive == null || string.IsNullOrWhiteSpace(cardUid) || cardUid == "—")
        {
            LocalImportAllowed = false;
            LocalImportHint = "Insert the audit drive and the FRCS card first.";
            return;
        }
        // The commands file may sit at the drive root or in a folder named after the card.
        bool inbox;
        try
        {
            // Any exception while building or checking either path counts as no file present.
            inbox = File.Exists(Path.Combine(drive.RootPath, cardUid + ".commands"))
                 || File.Exists(Path.Combine(drive.RootPath, cardUid, cardUid + ".commands"));
        }
        catch
        {
            inbox = false;
        }
        // Import stays disabled while an audit command is busy, even when the file is on the
        // drive.
        LocalImportAllowed = inbox && !AuditBusy;
        LocalImportHint = inbox
            ? $"{cardUid}.commands is on the drive. Press Import to apply it."
            : $"Waiting for {cardUid}.commands from the FRCS portal. Copy it onto the drive; it's applied as soon as the drive is inserted.";
    }
}
