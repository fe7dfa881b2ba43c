/*
 * Maps an audit package request to and from a LiteDB document, adding the status, retry count,
 * environment and UID that the request does not carry.
 */
using LiteDB;
using Daltedor.Core.Audit;

namespace Daltedor.Core.Storage;

/// <summary>LiteDB document for a validation package awaiting generation or submission.</summary>
public sealed class AuditPackageEntity
{
    /// <summary>
    /// A new ObjectId is generated for each new instance unless the stored document supplies one.
    /// </summary>
    public ObjectId Id { get; set; } = ObjectId.NewObjectId();

    public byte[] Key { get; set; } = Array.Empty<byte>();
    public byte[] IV { get; set; } = Array.Empty<byte>();
    public byte[] Payload { get; set; } = Array.Empty<byte>();
    public string InvoiceNumber { get; set; } = string.Empty;
    public AuditPackageStatus Status { get; set; }
    public int RetryCount { get; set; }
    public string Environment { get; set; } = string.Empty;
    public string Uid { get; set; } = string.Empty;

    /// <summary>Wraps an <see cref="AuditPackageRequest"/> as a new generated entity.</summary>
    public static AuditPackageEntity FromRequest(AuditPackageRequest request, string environment, string uid)
    {
        // Status and RetryCount are not set, so a new entity starts with the enum's default value
        // and zero retries.
        return new AuditPackageEntity
        {
            Key = request.Key,
            IV = request.IV,
            Payload = request.Payload,
            InvoiceNumber = request.InvoiceNumber,
            Environment = environment,
            Uid = uid,
        };
    }

    /// <summary>Converts this entity back to an <see cref="AuditPackageRequest"/>.</summary>
    public AuditPackageRequest ToRequest()
    {
        // Status, retry count, environment and UID stay on the entity and are not part of the
        // request.
        return new AuditPackageRequest
        {
            Key = Key,
            IV = IV,
            Payload = Payload,
            InvoiceNumber = InvoiceNumber,
        };
    }
}
