/*
 * Applies a batch of tax-authority commands for one card and returns one result per command, in
 * input order. Configuration changes are collected in a single configuration object and saved once
 * after the loop. Tax rates go straight to the tax-rate store, and POA and directive commands act
 * on the card session supplied by the caller. A failing command becomes a failed result, and the
 * rest of the batch still runs.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using Microsoft.Extensions.Logging;
using Daltedor.Configuration;
using Daltedor.Core.Audit;
using Daltedor.Core.Fiscalization;
using Daltedor.SmartCard.SecureElement;

namespace Daltedor.Core.Commands;

/// <summary>
/// Processes DALTEDOR commands received via the fetch-confirm flow.
/// Command payloads are read with camelCase keys.
/// Configuration changes are persisted to IConfigurationStore; tax rates go to ITaxRateStore.
/// </summary>
public sealed class CommandProcessor : ICommandProcessor
{
    /// <summary>
    /// Payload keys are matched case-insensitively, and enums are read from their string names.
    /// </summary>
    private static readonly JsonSerializerOptions CamelCase = new()
    {
        PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
        PropertyNameCaseInsensitive = true,
        Converters = { new JsonStringEnumConverter() },
    };

    private readonly IConfigurationStore _configStore;
    private readonly ITaxRateStore _taxRateStore;
    private readonly IAuditService _auditService;
    private readonly ILogger<CommandProcessor> _logger;

    public CommandProcessor(
        IConfigurationStore configStore,
        ITaxRateStore taxRateStore,
        IAuditService auditService,
        ILogger<CommandProcessor> logger)
    {
        _configStore = configStore;
        _taxRateStore = taxRateStore;
        _auditService = auditService;
        _logger = logger;
    }

    /// <inheritdoc />
    public IReadOnlyList<CommandStatusResult> Process(IReadOnlyList<DaltedorCommand> commands, string uid, ISecureElementSession? session = null)
    {
        ArgumentNullException.ThrowIfNull(commands);
        ArgumentException.ThrowIfNullOrWhiteSpace(uid);

        // The configuration is read once per batch, and a card with no stored configuration starts
        // from a new object that the first change fills.
        var config = _configStore.Read(uid) ?? new ConfigurationData();
        var configChanged = false;
        var results = new List<CommandStatusResult>(commands.Count);

        foreach (var cmd in commands)
        {
            try
            {
                // A Proof-of-Audit counts as successful only when the card does not reject it.
                bool accepted = true;

                switch (cmd.Type)
                {
                    case DaltedorCommandType.SetTimeServerUrl:
                        config.TimeServerUrl = RequirePayload(cmd);
                        configChanged = true;
                        break;

                    case DaltedorCommandType.SetVerificationUrl:
                        config.VerificationURL = RequirePayload(cmd);
                        configChanged = true;
                        break;

                    case DaltedorCommandType.SetTaxCoreConfiguration:
                    {
                        var tcConf = JsonSerializer.Deserialize<TaxCorePublicConfiguration>(
                                         RequirePayload(cmd), CamelCase)
                                     ?? throw new InvalidOperationException("Invalid TaxCore configuration payload.");
                        config.TaxCorePublicConfiguration = tcConf;
                        configChanged = true;
                        break;
                    }

                    case DaltedorCommandType.SetTaxRates:
                    {
                        // A payload that deserializes to null changes nothing. Any other result is
                        // written to the store at once, not with the batched configuration save.
                        var groups = JsonSerializer.Deserialize<List<Fiscalization.DaltedorTaxRateGroup>>(
                            RequirePayload(cmd), CamelCase);
                        if (groups is not null)
                            _taxRateStore.UpdateTaxRateGroups(groups, uid);
                        break;
                    }

                    case DaltedorCommandType.ForwardProofOfAudit:
                        // Only a Superseded outcome (the card refused it) is a failure; every
                        // other outcome of CompleteAudit counts as accepted.
                        accepted = _auditService.CompleteAudit(
                            RequireSession(session),
                            RequirePayload(cmd)) != EndAuditOutcome.Superseded;
                        break;

                    case DaltedorCommandType.ForwardSecureElementDirective:
                        // A payload that is not valid Base64 throws, and the catch below turns
                        // that into a failed result for this command.
                        RequireSession(session).ForwardDirective(
                            Convert.FromBase64String(RequirePayload(cmd)));
                        break;

                    default:
                        // An unknown type gets a failed result carrying this message instead of
                        // stopping the batch.
                        throw new NotSupportedException($"Command type {cmd.Type} is not supported.");
                }

                results.Add(new CommandStatusResult(
                    cmd.CommandId,
                    accepted,
                    accepted ? null
                             : "The Secure Element rejected the Proof-of-Audit (stale/invalid); awaiting a newer one."));
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Command {CommandId} ({Type}) failed", cmd.CommandId, cmd.Type);
                // The exception message goes back as the result's error text, and the loop moves
                // on to the next command.
                results.Add(new CommandStatusResult(cmd.CommandId, false, ex.Message));
            }
        }

        // Single persist at the end of the batch, even if a later command threw, so that
        // what succeeded is not lost.
        if (configChanged)
            _configStore.Save(uid, config);

        return results;
    }

    /// <summary>
    /// Null, empty or whitespace payloads are refused for every command type that needs one.
    /// </summary>
    private static string RequirePayload(DaltedorCommand command) =>
        string.IsNullOrWhiteSpace(command.Payload)
            ? throw new ArgumentException($"Command {command.Type} requires a payload.")
            : command.Payload;

    /// <summary>
    /// The session is optional in the signature, so only the card commands fail when it is missing.
    /// </summary>
    private static ISecureElementSession RequireSession(ISecureElementSession? session) =>
        session ?? throw new InvalidOperationException("This command requires an open Secure Element session.");
}
