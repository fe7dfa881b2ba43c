/*
 * Stand-in for the tax authority's TaxCore API, answering only the calls the fiscal service makes
 * (Daltedor.Networking EnvironmentConfigurationClient, the token and API clients, Daltedor.Core Audit/Commands, Daltedor.Api):
 *   GET  /ca.cer                              the test CA certificate (the card certificate's AIA URL)
 *   GET  api/v3/configuration                 the environment parameters (environment.json)
 *   GET  api/v3/daltedor/token                a bearer token for the UID of the client certificate
 *   PUT  api/v3/daltedor/status               the commands pending for the card
 *   GET  api/v3/daltedor/commands             the same, with the initialization commands queued again
 *   PUT  api/v3/daltedor/commands/{id}        acknowledges one command (body: true/false)
 *   POST api/v3/daltedor/audit                stores an audit package after decrypting it
 *   POST api/v3/daltedor/audit-proof          answers a Start Audit request with a proof of audit
 * The api/v3 routes answer on HTTPS only; all but configuration and token need the bearer token.
 * State is kept in memory. Addresses, certificates and files come from appsettings.json.
 */
using System.Text.Json;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Server.Kestrel.Https;
using TaxCoreServer;

var builder = WebApplication.CreateBuilder(args);

// The client certificate is asked for on every HTTPS connection but judged by the token endpoint
// only, so every other call works without one.
builder.WebHost.ConfigureKestrel(kestrel => kestrel.ConfigureHttpsDefaults(https =>
{
    https.ClientCertificateMode = ClientCertificateMode.AllowCertificate;
    https.ClientCertificateValidation = (_, _, _) => true;
}));
builder.Services.ConfigureHttpJsonOptions(json => json.SerializerOptions.PropertyNamingPolicy = null);

var settings = builder.Configuration.GetSection("TaxCore");
var root = builder.Environment.ContentRootPath;
string PathOf(string key) => Path.GetFullPath(settings[key] ?? throw new InvalidOperationException($"TaxCore:{key} is not set."), root);

var keys = new TaxCoreKeys(PathOf("CaCertificate"), PathOf("TaxCoreKey"));
var files = new TaxCoreFiles(PathOf("Environment"), PathOf("TaxRates"));
var state = new TaxCoreState(settings.GetValue("TokenLifetime", TimeSpan.FromHours(8)));

var app = builder.Build();
var log = app.Logger;

app.MapGet("/ca.cer", () => Results.Bytes(keys.CaCertificate.RawData, "application/pkix-cert"));

var api = app.MapGroup("/api/v3").AddEndpointFilter(async (context, next) =>
    context.HttpContext.Request.IsHttps ? await next(context) : Results.NotFound());

api.MapGet("/configuration", () => Results.Text(files.EnvironmentJson(), "application/json"));

api.MapGet("/daltedor/token", async (HttpContext http) =>
{
    var certificate = await http.Connection.GetClientCertificateAsync();
    if (certificate is null)
    {
        return Results.Problem("A client certificate is required.", statusCode: StatusCodes.Status401Unauthorized);
    }
    if (!keys.ChainsToCa(certificate))
    {
        log.LogWarning("Token refused: {Subject} does not chain to the test CA.", certificate.Subject);
        return Results.Problem("The client certificate is not issued by the TaxCore CA.", statusCode: StatusCodes.Status403Forbidden);
    }
    var uid = TaxCoreKeys.UidOf(certificate);
    if (uid is null)
    {
        return Results.Problem("The client certificate carries no UID (subject serialNumber).", statusCode: StatusCodes.Status403Forbidden);
    }
    var (token, expiresAt, first) = state.IssueToken(uid);
    if (first)
    {
        state.Enqueue(files.InitializationCommands(uid));
    }
    log.LogInformation("Token issued for {Uid}, expires {ExpiresAt:u}.", uid, expiresAt);
    return Results.Json(new { Token = token, ExpiresAt = expiresAt.ToString("O") });
});

var card = api.MapGroup("/daltedor").AddEndpointFilter(async (context, next) =>
{
    var header = context.HttpContext.Request.Headers.Authorization.ToString();
    var uid = header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? state.UidOf(header[7..].Trim()) : null;
    if (uid is null)
    {
        return Results.Problem("A valid bearer token is required.", statusCode: StatusCodes.Status401Unauthorized);
    }
    context.HttpContext.Items["uid"] = uid;
    return await next(context);
});
static string Uid(HttpContext http) => (string)http.Items["uid"]!;

card.MapPut("/status", (HttpContext http, [FromBody] bool online) =>
{
    var uid = Uid(http);
    state.MarkStatus(uid);
    return Results.Json(state.Pending(uid));
});

card.MapGet("/commands", (HttpContext http) =>
{
    var uid = Uid(http);
    if (!state.HasPending(uid, TaxCoreFiles.InitializationTypes))
    {
        state.Enqueue(files.InitializationCommands(uid));
    }
    return Results.Json(state.Pending(uid));
});

card.MapPut("/commands/{commandId:guid}", (HttpContext http, Guid commandId, [FromBody] bool success) =>
{
    var uid = Uid(http);
    if (!state.Acknowledge(uid, commandId, success))
    {
        return Results.NotFound();
    }
    log.LogInformation("Command {CommandId} for {Uid} processed: {Success}.", commandId, uid, success);
    return Results.Ok(true);
});

card.MapPost("/audit", (HttpContext http, AuditPackage package) =>
{
    var uid = Uid(http);
    AuditSendStatus status;
    try
    {
        var invoiceJson = keys.DecryptPackage(package);
        using var invoice = JsonDocument.Parse(invoiceJson);
        var count = state.StoreAuditPackage(uid, package.InvoiceNumber, invoiceJson);
        status = AuditSendStatus.InvoiceVerified;
        log.LogInformation("Audit package {Invoice} from {Uid} stored ({Count} in all).", package.InvoiceNumber, uid, count);
    }
    catch (Exception ex) when (ex is System.Security.Cryptography.CryptographicException or JsonException or FormatException)
    {
        status = AuditSendStatus.InvoiceRejected;
        log.LogWarning("Audit package {Invoice} from {Uid} rejected: {Reason}", package.InvoiceNumber, uid, ex.Message);
    }
    return Results.Json(new { Status = status, Commands = Array.Empty<TaxCoreCommand>() });
});

card.MapPost("/audit-proof", (HttpContext http, ProofOfAuditRequest request) =>
{
    var uid = Uid(http);
    byte[] proof;
    try
    {
        proof = keys.ProofOfAudit(Convert.FromBase64String(request.AuditRequestPayload));
    }
    catch (Exception ex) when (ex is System.Security.Cryptography.CryptographicException or FormatException)
    {
        log.LogWarning("Audit request from {Uid} refused: {Reason}", uid, ex.Message);
        return Results.Problem("The audit request payload could not be decrypted.", statusCode: StatusCodes.Status400BadRequest);
    }
    state.Enqueue([new TaxCoreCommand(Guid.NewGuid(), CommandType.ForwardProofOfAudit, Convert.ToBase64String(proof), uid)]);
    log.LogInformation("Audit request from {Uid} (sum {Sum}, limit {Limit}, {Packages} package(s) received): proof of audit queued.",
        uid, request.Sum, request.Limit, state.AuditPackageCount(uid));
    return Results.Ok(true);
});

app.Run();
