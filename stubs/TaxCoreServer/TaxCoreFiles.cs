/*
 * Stand-in for the tax authority's per-environment data: the environment parameters
 * (environment.json) and the tax rates (taxrates.json), read afresh on every call, and the
 * initialization commands built from them (TaxCore configuration, time server and verification
 * URLs, tax rates).
 */
using System.Text.Json;
using System.Text.Json.Nodes;

namespace TaxCoreServer;

public sealed class TaxCoreFiles(string environmentPath, string taxRatesPath)
{
    private static readonly JsonDocumentOptions Read = new() { CommentHandling = JsonCommentHandling.Skip };

    public static readonly CommandType[] InitializationTypes =
        [CommandType.SetTaxCoreConfiguration, CommandType.SetTimeServerUrl, CommandType.SetVerificationUrl, CommandType.SetTaxRates];

    public string EnvironmentJson() => Load(environmentPath).ToJsonString();

    public IReadOnlyList<TaxCoreCommand> InitializationCommands(string uid)
    {
        var environment = Load(environmentPath);
        return
        [
            new(Guid.NewGuid(), CommandType.SetTaxCoreConfiguration, environment.ToJsonString(), uid),
            new(Guid.NewGuid(), CommandType.SetTimeServerUrl, (string?)environment["NtpServer"], uid),
            new(Guid.NewGuid(), CommandType.SetVerificationUrl, (string?)environment["Endpoints"]?["Root"], uid),
            new(Guid.NewGuid(), CommandType.SetTaxRates, Load(taxRatesPath).ToJsonString(), uid),
        ];
    }

    private static JsonNode Load(string path) =>
        JsonNode.Parse(File.ReadAllText(path), documentOptions: Read)
        ?? throw new InvalidDataException($"{path} holds no JSON.");
}
