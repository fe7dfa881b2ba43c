/*
 * The tax-rate store and command-processor contracts.
 */
using Daltedor.Core.Audit;
using Daltedor.Core.Fiscalization;
using Daltedor.SmartCard.SecureElement;

namespace Daltedor.Core.Commands;

/// <summary>
/// GetActiveTaxRateGroup may return null. One overload takes only a date, and the other also takes
/// a card uid, as UpdateTaxRateGroups and GetAll do.
/// </summary>
public interface ITaxRateStore
{
    void UpdateTaxRateGroups(IReadOnlyList<DaltedorTaxRateGroup> groups, string uid);
    DaltedorTaxRateGroup? GetActiveTaxRateGroup(DateTime date);
    DaltedorTaxRateGroup? GetActiveTaxRateGroup(DateTime date, string uid);
    IReadOnlyList<DaltedorTaxRateGroup> GetAll(string uid);
}

public interface ICommandProcessor
{
    /// <summary>
    /// session defaults to null, so a caller can pass commands without a secure element session.
    /// </summary>
    IReadOnlyList<CommandStatusResult> Process(IReadOnlyList<DaltedorCommand> commands, string uid,
        ISecureElementSession? session = null);
}
