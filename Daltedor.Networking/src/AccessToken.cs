/*
 * Holds an access token string and its expiry, read from JSON through a custom date converter.
 */
using System.Text.Json.Serialization;

namespace Daltedor.Networking;

public sealed class AccessToken
{
    [JsonPropertyName("Token")]
    public string Token { get; set; } = string.Empty;

    [JsonPropertyName("ExpiresAt")]
    [JsonConverter(typeof(TaxCoreDateTimeConverter))]
    public DateTime ExpiresAt { get; set; }
}
