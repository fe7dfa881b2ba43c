namespace Daltedor.Core.Storage;

/// <summary>
/// One entry in the independent audit log. Entries are appended and never updated.
/// </summary>
public sealed record AuditEvent(
    DateTime TimestampUtc,
    string? Uid,
    AuditEventKind Kind,
    string Message);
