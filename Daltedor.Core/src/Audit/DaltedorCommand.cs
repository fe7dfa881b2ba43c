namespace Daltedor.Core.Audit;

/// <summary>
/// One command carried in an <see cref="AuditDataStatus"/>. Each command carries a unique
/// <see cref="CommandId"/>.
/// </summary>
public sealed class DaltedorCommand
{
    /// <summary>Unique identifier of the command.</summary>
    public Guid CommandId { get; set; }
    /// <summary>Command type code — see <c>DaltedorCommandType</c>.</summary>
    public DaltedorCommandType Type { get; set; }
    /// <summary>Serialized command-specific payload, null when the type carries no body.</summary>
    public string? Payload { get; set; }
    /// <summary>Card UID the command targets.</summary>
    public string? Uid { get; set; }
}
