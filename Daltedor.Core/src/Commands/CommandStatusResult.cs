/*
 * Outcome of one processed command, as reported by CommandNotifier.
 */
namespace Daltedor.Core.Commands;

public sealed record CommandStatusResult(Guid CommandId, bool Success, string Error = null);
