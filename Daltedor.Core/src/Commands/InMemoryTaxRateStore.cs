/*
 * Keeps tax-rate groups in memory per card UID, with UID keys compared case-insensitively and all
 * access to the dictionary made under a lock. Reads return copies of the stored lists, and the
 * active group for a time is the latest one already valid at that time.
 */
using Daltedor.Core.Fiscalization;

namespace Daltedor.Core.Commands;

/// <summary>
/// Default in-process implementation of ITaxRateStore.
/// </summary>
public sealed class InMemoryTaxRateStore : ITaxRateStore
{
    // One tax-rate set per card UID.
    private readonly Dictionary<string, List<DaltedorTaxRateGroup>> _groups =
        new(StringComparer.OrdinalIgnoreCase);

    /// <inheritdoc />
    public void UpdateTaxRateGroups(IReadOnlyList<DaltedorTaxRateGroup> groups)
        => UpdateTaxRateGroups(groups, "");

    public void UpdateTaxRateGroups(IReadOnlyList<DaltedorTaxRateGroup> groups, string uid)
    {
        ArgumentNullException.ThrowIfNull(groups);

        // Incoming timestamps not marked as UTC are local time; store them as UTC.
        foreach (var g in groups)
            g.ValidFrom = g.ValidFrom.ToUniversalTime();

        lock (_groups)
            _groups[uid] = groups.ToList();
    }

    /// <inheritdoc />
    public DaltedorTaxRateGroup? GetActiveTaxRateGroup(DateTime taxRatesDateUtc)
        => GetActiveTaxRateGroup(taxRatesDateUtc, "");

    /// <summary>
    /// Sorting is newest first, and ties go to the higher GroupId. With groups valid from T1 &lt;
    /// T2 and a query time between them, the T1 group is returned. A query before T1 returns null.
    /// </summary>
    public DaltedorTaxRateGroup? GetActiveTaxRateGroup(DateTime taxRatesDateUtc, string uid)
        => GetAll(uid)
            .OrderByDescending(g => g.ValidFrom)
            .ThenByDescending(g => g.GroupId)
            .FirstOrDefault(g => g.ValidFrom <= taxRatesDateUtc);

    /// <inheritdoc />
    public IReadOnlyList<DaltedorTaxRateGroup> GetAll()
        => GetAll("");

    public IReadOnlyList<DaltedorTaxRateGroup> GetAll(string uid)
    {
        lock (_groups)
            return _groups.TryGetValue(uid, out var groups) ? groups.ToList() : new List<DaltedorTaxRateGroup>();
    }
}
