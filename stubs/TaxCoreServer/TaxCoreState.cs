/*
 * Stand-in for the tax authority's records, kept in memory: bearer tokens per card UID, the
 * commands queued for each card until it acknowledges them, the audit packages each card sent, and
 * the wire shapes of the calls (numbers for enums, as the fiscal service reads them).
 */
using System.Security.Cryptography;
using System.Text.Json.Serialization;

namespace TaxCoreServer;

/// <summary>Command types; the numbers are those of Daltedor.Core.Audit.DaltedorCommandType.</summary>
public enum CommandType
{
    SetTaxRates = 0,
    SetTimeServerUrl = 1,
    SetVerificationUrl = 2,
    ForwardProofOfAudit = 4,
    SetTaxCoreConfiguration = 5,
}

/// <summary>Audit package answers; the numbers are those of Daltedor.Core.Audit.AuditSendStatus.</summary>
public enum AuditSendStatus
{
    InvoiceVerified = 0,
    InvoiceCantBeStored = 1,
    InvoiceRejected = 2,
}

public sealed record TaxCoreCommand(Guid CommandId, CommandType Type, string? Payload, string Uid);

public sealed class AuditPackage
{
    [JsonPropertyName("key")] public byte[] Key { get; set; } = [];
    [JsonPropertyName("iv")] public byte[] IV { get; set; } = [];
    [JsonPropertyName("payload")] public byte[] Payload { get; set; } = [];
    [JsonPropertyName("invoicenumber")] public string InvoiceNumber { get; set; } = string.Empty;
}

public sealed class ProofOfAuditRequest
{
    [JsonPropertyName("sum")] public ulong Sum { get; set; }
    [JsonPropertyName("limit")] public ulong Limit { get; set; }
    [JsonPropertyName("auditRequestPayload")] public string AuditRequestPayload { get; set; } = string.Empty;
}

public sealed class TaxCoreState(TimeSpan tokenLifetime)
{
    private readonly Lock _gate = new();
    private readonly Dictionary<string, (string Uid, DateTime ExpiresUtc)> _tokens = new(StringComparer.Ordinal);
    private readonly Dictionary<string, Card> _cards = new(StringComparer.OrdinalIgnoreCase);

    private sealed class Card
    {
        public List<TaxCoreCommand> Pending { get; } = [];
        public HashSet<Guid> Acknowledged { get; } = [];
        public Dictionary<string, string> AuditPackages { get; } = new(StringComparer.Ordinal);
        public DateTime? LastStatusUtc { get; set; }
    }

    /// <summary>Issues a token for the UID; <c>First</c> is true the first time this UID logs in.</summary>
    public (string Token, DateTime ExpiresUtc, bool First) IssueToken(string uid)
    {
        var token = Convert.ToBase64String(RandomNumberGenerator.GetBytes(32));
        var expires = DateTime.UtcNow.Add(tokenLifetime);
        lock (_gate)
        {
            var first = !_cards.ContainsKey(uid);
            CardOf(uid);
            _tokens[token] = (uid, expires);
            return (token, expires, first);
        }
    }

    public string? UidOf(string token)
    {
        lock (_gate)
        {
            return _tokens.TryGetValue(token, out var entry) && entry.ExpiresUtc > DateTime.UtcNow ? entry.Uid : null;
        }
    }

    public void Enqueue(IEnumerable<TaxCoreCommand> commands)
    {
        lock (_gate)
        {
            foreach (var command in commands)
            {
                CardOf(command.Uid).Pending.Add(command);
            }
        }
    }

    public TaxCoreCommand[] Pending(string uid)
    {
        lock (_gate) return [.. CardOf(uid).Pending];
    }

    public bool HasPending(string uid, IReadOnlyCollection<CommandType> types)
    {
        lock (_gate) return CardOf(uid).Pending.Any(c => types.Contains(c.Type));
    }

    public void MarkStatus(string uid)
    {
        lock (_gate) CardOf(uid).LastStatusUtc = DateTime.UtcNow;
    }

    /// <summary>Removes the command from the card's queue; a repeated acknowledgement is accepted again.</summary>
    public bool Acknowledge(string uid, Guid commandId, bool success)
    {
        lock (_gate)
        {
            var card = CardOf(uid);
            if (card.Pending.RemoveAll(c => c.CommandId == commandId) > 0)
            {
                card.Acknowledged.Add(commandId);
                return true;
            }
            return card.Acknowledged.Contains(commandId);
        }
    }

    /// <summary>Stores the decrypted invoice under its number and returns how many the card has sent.</summary>
    public int StoreAuditPackage(string uid, string invoiceNumber, string invoiceJson)
    {
        lock (_gate)
        {
            var packages = CardOf(uid).AuditPackages;
            packages[invoiceNumber] = invoiceJson;
            return packages.Count;
        }
    }

    public int AuditPackageCount(string uid)
    {
        lock (_gate) return CardOf(uid).AuditPackages.Count;
    }

    private Card CardOf(string uid)
    {
        if (!_cards.TryGetValue(uid, out var card))
        {
            _cards[uid] = card = new Card();
        }
        return card;
    }
}
