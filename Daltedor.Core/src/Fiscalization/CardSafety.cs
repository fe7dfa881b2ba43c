/*
 * Reads the Secure Element's PIN-try and amount counters into a CardSafetyStatus, and throws
 * CardSafetyException when a PIN attempt or a signature would fall outside the configured policy.
 * GetStatus and GuardAmount both read the amount status and pass it through Build, which works out
 * the remaining amount, the used fraction and the lock and block flags. Both read PIN tries
 * through TryGetPinTries, so a failed read becomes -1 rather than an exception. GuardPin reads the
 * counter directly and lets a read failure propagate. The guards run on an open session before the
 * PIN is verified and before signing.
 */
using Microsoft.Extensions.Options;
using Daltedor.Configuration;
using Daltedor.SmartCard.SecureElement;

namespace Daltedor.Core.Fiscalization;

/// <summary>
/// A read-only snapshot of the Secure Element's trust-relevant counters, for the dashboard
/// and for pre-flight checks. Never includes secrets (no encryption key byte).
/// </summary>
/// <param name="PinTriesLeft">Remaining PIN attempts; 0 = blocked, -1 = unknown.</param>
/// <param name="AmountUsed">The amount already counted against the lifetime limit.</param>
/// <param name="AmountLimit">The SE's hard lifetime limit.</param>
/// <param name="AmountRemaining"><c>AmountLimit - AmountUsed</c>.</param>
/// <param name="UsedFraction"><c>AmountUsed / AmountLimit</c>; 0 when no limit is set.</param>
/// <param name="AmountLocked">True once <c>AmountUsed &gt;= AmountLimit</c>; no more signing until an audit.</param>
/// <param name="PinBlocked">True when <c>PinTriesLeft == 0</c>.</param>
public sealed record CardSafetyStatus(
    int PinTriesLeft,
    decimal AmountUsed,
    decimal AmountLimit,
    decimal AmountRemaining,
    double UsedFraction,
    bool AmountLocked,
    bool PinBlocked);

/// <summary>
/// Builds and enforces the SE safety envelope. The SE itself is the hard authority (it
/// counts PIN tries in silicon and enforces the amount limit in silicon); these checks are
/// a pre-flight courtesy so the application fails loudly BEFORE burning a try or forcing an
/// audit.
/// </summary>
public static class CardSafety
{
    /// <summary>Builds the current safety snapshot. Reads the SE's counters; does not verify a PIN.</summary>
    public static CardSafetyStatus GetStatus(ISecureElementSession session)
    {
        ArgumentNullException.ThrowIfNull(session);
        var tries = TryGetPinTries(session);
        var raw = session.GetAmountStatus();
        return Build(tries, raw);
    }

    /// <summary>
    /// Refuses to verify a PIN when the remaining tries are below the safety margin, so a
    /// caller aborts BEFORE spending an attempt on a nearly blocked card. No-op on SE versions
    /// before 3.1.1 (the PIN-try counter is not read there).
    /// </summary>
    public static void GuardPin(ISecureElementSession session, CardSafetyPolicy policy)
    {
        ArgumentNullException.ThrowIfNull(session);
        ArgumentNullException.ThrowIfNull(policy);

        // Sessions older than 3.1.1 return here before any counter is read, so the policy's PIN
        // margin has no effect on them.
        if (session.Version.CompareTo(new SeVersion(3, 1, 1)) < 0)
            return; // PIN counter not read before 3.1.1.

        var tries = session.GetPinTriesLeft();
        // Example: with MinPinTriesToAttempt 2, a card reporting 1 try left throws here and the
        // PIN is never sent, while 2 tries left passes.
        if (tries < policy.MinPinTriesToAttempt)
            throw new CardSafetyException(
                $"Refusing to verify PIN: {tries} attempt(s) remain, below the safety margin of " +
                $"{policy.MinPinTriesToAttempt}. Aborting to avoid a permanent PIN block. " +
                "Confirm the PIN is correct before lowering Daltedor:CardSafety:MinPinTriesToAttempt.");
    }

    /// <summary>
    /// Refuses to sign when the live SE amount has already hit (or would cross) the configured
    /// fraction of its hard limit. <paramref name="invoiceAmount"/> is the amount about to be
    /// signed (0 for PIN-change / pure-audit operations). Throws <see cref="CardSafetyException"/>.
    /// </summary>
    public static CardSafetyStatus GuardAmount(ISecureElementSession session, decimal invoiceAmount,
        CardSafetyPolicy policy)
    {
        ArgumentNullException.ThrowIfNull(session);
        ArgumentNullException.ThrowIfNull(policy);

        var raw = session.GetAmountStatus();
        // The snapshot is built before any check, so every return below carries the same counters
        // the checks used.
        var status = Build(TryGetPinTries(session), raw);

        // A disabled guard or a zero raw limit returns the snapshot unchecked, so the
        // projected-fraction division below is reached only with a non-zero raw limit.
        if (!policy.EnforceAmountGuard || raw.LimitRaw == 0)
            return status; // no limit configured / unknown: don't block

        // This compares the raw counters, so an already-locked card throws whatever the invoice
        // amount is, including 0.
        if (raw.SaleRefundRaw >= raw.LimitRaw)
            throw new CardSafetyException(
                $"The Secure Element is amount-locked ({status.AmountUsed}/{status.AmountLimit} used). " +
                "Run an audit to reset the limit before signing.", 2210);

        // Refunds add to usage by their magnitude. Example: 900 used, limit 1000 and invoice -150
        // give projected 1050 and fraction 1.05, which throws for any threshold up to 1.05. An
        // invoice of 40 gives 0.94.
        var projected = status.AmountUsed + Math.Abs(invoiceAmount);
        var projectedFraction = (double)(projected / status.AmountLimit);
        if (projectedFraction >= policy.BlockSignAtLimitFraction)
            throw new CardSafetyException(
                $"Refusing to sign: {status.AmountUsed} + {invoiceAmount} = {projected} would reach {projectedFraction:P0} of the " +
                $"SE limit {status.AmountLimit} (block threshold {policy.BlockSignAtLimitFraction:P0}). " +
                "Run an audit to reset the limit, or sign a smaller amount.",
                2210);

        return status;
    }

    private static CardSafetyStatus Build(int tries, AmountStatus amount)
    {
        var limit = amount.Limit;
        var used = amount.SaleRefund;
        // Example: 250 used of a 1000 limit gives 0.25. A raw limit of 0 gives 0 instead of
        // dividing by zero.
        var fraction = amount.LimitRaw > 0 ? (double)(used / limit) : 0d;
        return new CardSafetyStatus(
            tries,
            used,
            limit,
            limit - used,
            fraction,
            AmountLocked: amount.LimitRaw > 0 && amount.SaleRefundRaw >= amount.LimitRaw,
            PinBlocked: tries == 0);
    }

    /// <summary>
    /// Any exception from the read becomes -1, which Build does not flag as PinBlocked.
    /// </summary>
    private static int TryGetPinTries(ISecureElementSession session)
    {
        try { return session.GetPinTriesLeft(); }
        catch { return -1; } // unknown — never read as "blocked"
    }
}
