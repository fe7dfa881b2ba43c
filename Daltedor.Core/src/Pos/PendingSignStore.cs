/*
 * Persists pending sign contexts in a LiteDB collection so that an invoice whose signing is in
 * progress can be matched back and finished later by its UID. Begin serializes the whole context
 * to JSON, copies the UID into its own indexed field, and returns the new entry's id. GetForUid
 * returns every context stored under a UID, oldest first, and Remove deletes a single entry by
 * that id once it has been handled.
 */
using System.Text.Json;
using LiteDB;
using JsonSerializer = System.Text.Json.JsonSerializer;
using Daltedor.Core.Fiscalization;
using Daltedor.Core.Storage;

namespace Daltedor.Core.Pos;

/// <summary>Everything needed to finish signing an invoice once its receipt comes back.</summary>
public sealed class PendingSignContext
{
    public SignInvoiceRequest? Generated { get; set; }
    public int GroupRevision { get; set; }
    public string? CultureName { get; set; }
    public string? RequestId { get; set; }
    public PosInvoiceRequest Request { get; set; } = new();
    public List<ComputedTaxItem> TaxItems { get; set; } = new();
    public string VerificationUrlPrefix { get; set; } = "";
    public string Currency { get; set; } = "";
    public string Uid { get; set; } = "";
}

/// <summary>Transport-safe form of a context entry, with the UID hoisted out to become the indexed column.</summary>
public sealed class PendingSignEntry
{
    /// <summary>
    /// Assigned when the entry is constructed, so Begin can return it right after Insert.
    /// </summary>
    [BsonId] public ObjectId Id { get; set; } = ObjectId.NewObjectId();
    public string Uid { get; set; } = "";
    public string ContextJson { get; set; } = "";
    public DateTime CreatedUtc { get; set; }
}

/// <summary>LiteDB-backed store of pending sign contexts, indexed by UID.</summary>
public sealed class LiteDbPendingSignStore(DaltedorDatabase database) : IPendingSignStore
{
    private const string CollectionName = "pendingSign";

    /// <summary>
    /// Web defaults give camelCase names and case-insensitive reading. The same instance serializes
    /// and deserializes, so the stored JSON round-trips.
    /// </summary>
    private static readonly JsonSerializerOptions Json = new(JsonSerializerDefaults.Web);

    private ILiteCollection<PendingSignEntry> Store
    {
        get
        {
            // The collection is fetched and its Uid index ensured on every access, so each
            // operation works even before anything has been inserted.
            var collection = database.Db.GetCollection<PendingSignEntry>(CollectionName);
            collection.EnsureIndex(x => x.Uid);
            return collection;
        }
    }

    public ObjectId Begin(PendingSignContext context)
    {
        ArgumentNullException.ThrowIfNull(context);
        var entry = new PendingSignEntry
        {
            Uid = context.Uid,
            ContextJson = JsonSerializer.Serialize(context, Json),
            CreatedUtc = DateTime.UtcNow,
        };
        Store.Insert(entry);
        return entry.Id;
    }

    public IReadOnlyList<(ObjectId Id, PendingSignContext Context)> GetForUid(string uid)
    {
        var result = new List<(ObjectId Id, PendingSignContext Context)>();
        // Several contexts may share a UID, and they are returned in order of creation time.
        foreach (var entry in Store.Find(x => x.Uid == uid).OrderBy(e => e.CreatedUtc))
        {
            var context = JsonSerializer.Deserialize<PendingSignContext>(entry.ContextJson, Json);
            // An entry whose JSON deserializes to null is left out of the result but stays in the
            // store.
            if (context != null)
            {
                result.Add((entry.Id, context));
            }
        }

        return result;
    }

    public void Remove(ObjectId id) => Store.Delete(id);

    /// <summary>
    /// Counts entries across all UIDs.
    /// </summary>
    public int CountAll() => Store.Count();
}
