/*
 * Reads the tax service's date strings (ISO 8601, with or without an offset; without one they are
 * UTC) as UTC DateTime values, and writes them back in the round-trip format.
 */
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Daltedor.Networking;

public sealed class TaxCoreDateTimeConverter : JsonConverter<DateTime>
{
    public override DateTime Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options) =>
        DateTime.Parse(reader.GetString()!, CultureInfo.InvariantCulture,
            DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);

    public override void Write(Utf8JsonWriter writer, DateTime value, JsonSerializerOptions options) =>
        writer.WriteStringValue(value.ToUniversalTime().ToString("O", CultureInfo.InvariantCulture));
}
