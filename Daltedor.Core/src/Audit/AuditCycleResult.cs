namespace Daltedor.Core.Audit;

/// <summary>
/// One END → START audit window, as reported back to the invoice flow.
/// </summary>
/// <param name="AmountReset">
/// True when the card confirmed the audit (the amount snapped to 0), which in turn means the
/// go-live "machine lock" clears.
/// </param>
/// <param name="AmountUsedBefore">The amount the card was holding before the cycle.</param>
/// <param name="AmountUsedAfter">The amount the card holds after the cycle.</param>
/// <param name="AmountLimit">The card's audit amount limit.</param>
/// <param name="PackagesSubmitted">Invoice audit packages shipped to FRCS this cycle.</param>
/// <param name="CommandsProcessed">Commands pulled from the status response and executed.</param>
/// <param name="ProofReceived">
/// True when FRCS delivered the encrypted proof-of-audit command on this cycle's status poll; the
/// card then confirms and clears the amount on the next cycle.
/// </param>
public sealed record AuditCycleResult(
    bool AmountReset,
    decimal AmountUsedBefore,
    decimal AmountUsedAfter,
    decimal AmountLimit,
    int PackagesSubmitted,
    int CommandsProcessed,
    bool ProofReceived);
