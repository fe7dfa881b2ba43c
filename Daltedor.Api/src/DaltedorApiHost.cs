/*
 * Registers the DALTEDOR services on the web host builder and maps every HTTP route onto the built
 * application, so ConfigureServices has to run on the builder before MapEndpoints runs on the app.
 * ConfigureServices sets up the core services, a daily log file, two OpenAPI documents split by
 * route path, loopback-only CORS, the listen URL, and the licensing singletons and background
 * services. MapEndpoints adds static files, the Swagger UI, CORS and two middlewares, then maps
 * the /api/v3 group and the legacy V2 aliases. Most card routes open a short secure-element
 * session, read the UID from the card certificate, and point ITaxCoreEndpoint at the URL inside
 * that certificate. POST /pin fills ISePinCache and the signing routes read from it; the static
 * _seNoCardLogged flag is shared by every RunOnCard call.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Text.Json;
using System.Text.Json.Serialization;
using Microsoft.AspNetCore.Http;
using System.Diagnostics;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.StaticFiles;
using Microsoft.AspNetCore.Mvc.ApiExplorer;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Serilog;
using ILogger = Microsoft.Extensions.Logging.ILogger;
using Microsoft.Net.Http.Headers;
using Microsoft.OpenApi;
using Daltedor.Configuration;
using Daltedor.Core;
using Daltedor.Core.Audit;
using Daltedor.Core.Commands;
using Daltedor.Core.Fiscalization;
using Daltedor.Core.Fiscalization.V2;
using Daltedor.Core.Journal;
using Daltedor.Core.Pos;
using Daltedor.Core.Pos.V2;
using Daltedor.Core.Reports;
using Daltedor.Core.Security;
using Daltedor.Core.Storage;
using Daltedor.Core.Time;
using Daltedor.Licensing;
using Daltedor.Networking;
using Daltedor.Security;
using Daltedor.SmartCard;
using Daltedor.SmartCard.SecureElement;
using Swashbuckle.AspNetCore.Swagger;
using Swashbuckle.AspNetCore.SwaggerGen;

namespace Daltedor.Api;

/// <summary>
/// Entry points to wire the DALTEDOR services and HTTP endpoints into an ASP.NET Core
/// host.
/// </summary>
public static class DaltedorApiHost
{
    /// <summary>
    /// Dedupes the smart-card error log: it is written once when a card is missing or the
    /// service can't be reached, and suppressed on every request until a card shows up again.
    /// Reset to 0 whenever a card operation succeeds. Thread-safe via <see cref="Interlocked"/>.
    /// </summary>
    private static int _seNoCardLogged;

    /// <summary>Registers all Daltedor services (core + smart-card) into the host's DI container.</summary>
    public static void ConfigureServices(WebApplicationBuilder builder)
    {
        // Core: configuration-driven options, smart-card infrastructure, ESDC pipeline services.
        builder.Services.AddDaltedor(builder.Configuration);

        // The day's log file, in serilog's line layout, that DiagnosticsUploadService uploads:
        // <DataDirectory>/logs/daltedor-yyyyMMdd.log.
        string dataDirectory = builder.Configuration.GetSection("Daltedor").Get<DaltedorOptions>()?.DataDirectory ?? DaltedorPaths.MachineData;
        // The data directory is read straight from the "Daltedor" configuration section, because
        // IOptions is not available before the host is built. Serilog's daily rolling inserts the
        // date before the extension of "daltedor-.log". shared: true lets more than one process
        // write to the same file, and dispose: true disposes the Serilog logger together with the
        // logging provider, which flushes the file.
        builder.Logging.AddSerilog(new LoggerConfiguration()
            .WriteTo.File(Path.Combine(dataDirectory, "logs", "daltedor-.log"), rollingInterval: RollingInterval.Day, shared: true)
            .CreateLogger(), dispose: true);

        // API surface: OpenAPI document generation and Swagger UI. MapEndpoints enables both.
        builder.Services.AddEndpointsApiExplorer();
        // The document names "v3" and "legacy-v2" must match the /swagger/{name}/swagger.json URLs
        // registered in UseSwaggerUI in MapEndpoints, or the UI will list a document that does not
        // exist.
        builder.Services.AddSwaggerGen(c =>
        {
            c.SwaggerDoc("v3", new OpenApiInfo
            {
                Title = "PELTANIX ESDC - POS-to-DALTEDOR API",
                Version = "v3",
                Description = "The local E-DALTEDOR service a POS integrates with (port 8888). "
                            + "Verify the operator PIN once via POST /api/v3/pin, then POST /api/v3/invoices to sign sales. "
                            + "Endpoints are grouped by tag, and the POST operations carry ready-to-run example payloads you can "
                            + "pick from the dropdown.",
            });
            // The retiring V2 surface gets its own document, shown as "Legacy V2".
            c.SwaggerDoc("legacy-v2", new OpenApiInfo
            {
                Title = "PELTANIX ESDC - Legacy V2 API - shutting down 2026-12-31",
                Version = "v2 (legacy)",
                Description = "The pre-v3 PELTANIX ESDC-compatible surface (api/attention, api/status, api/pin, api/sign). "
                            + "Being retired - this entire API shuts down 2026-12-31. New integrations should use the v3 "
                            + "document instead; existing ones should migrate before the shutdown date.",
            });

            // Each document shows only the operations that belong to it (v3 paths are /api/v3/*,
            // everything else is the V2 `api/*` set).
            c.DocInclusionPredicate((docName, apiDesc) =>
            {
                // The route is normalised to a leading slash before matching. For example,
                // RelativePath "api/v3/invoices" becomes "/api/v3/invoices", which contains
                // "/v3/", so isV2 is false and it goes to the v3 document.
                // "api/sign/{invoiceNumber}" becomes "/api/sign/{invoiceNumber}", so isV2 is true
                // and it goes to legacy-v2.
                string path = "/" + (apiDesc.RelativePath ?? string.Empty).Trim('/');
                bool isV2 = path.StartsWith("/api/", StringComparison.Ordinal) && !path.Contains("/v3/");
                // The two documents are exact complements: every described operation lands in
                // exactly one of them. Anything outside /api/ counts as non-V2 and appears in the
                // v3 document.
                return docName == "legacy-v2" ? isV2 : !isV2;
            });

            // The operation filter and document filter run over both documents. Their work is
            // defined in their own classes.
            c.OperationFilter<DaltedorSwaggerFilter>();
            c.DocumentFilter<RealTagsOnlyDocumentFilter>();
        });

        // Browser clients on other local origins call the service directly.
        builder.Services.AddCors(o => o.AddDefaultPolicy(p =>
            p.SetIsOriginAllowed(origin => Uri.TryCreate(origin, UriKind.Absolute, out Uri? u) && u.IsLoopback)
             .AllowAnyHeader().WithMethods("GET", "POST", "OPTIONS")));

        // A missing Listen section falls back to a default ListenOptions, so a URL is always
        // resolved.
        EsdcListener.Binding listen = EsdcListener.Resolve(
            builder.Configuration.GetSection("Daltedor").Get<Daltedor.Configuration.DaltedorOptions>()?.Listen
                ?? new ListenOptions());
        // The resolved URL overrides any Kestrel URLs from other configuration. The same Binding
        // is registered as a singleton so other services can read the address actually used.
        builder.WebHost.UseUrls(listen.Url);
        builder.Services.AddSingleton(listen);
        // Advertise the endpoint for local clients as soon as it is known.
        EsdcListener.WriteDiscoveryFile(listen);

        // Licensing: the device's license state, the licensing account (sign in/out), and the token verifier.
        builder.Services.AddSingleton(_ => new LicenseTokenVerifier());
        // The store is keyed to the configured data directory and to a device fingerprint computed
        // once, when this singleton is first resolved.
        builder.Services.AddSingleton(sp => new LicenseStore(sp.GetRequiredService<IOptions<DaltedorOptions>>().Value.DataDirectory, DeviceFingerprint.Compute()));
        // The handler and HttpClient are created once and live as long as the SlsClient singleton.
        builder.Services.AddSingleton(sp =>
        {
            // Options are read inside the factory, at first resolution, so they reflect bound
            // configuration rather than the builder-time snapshot used above.
            LicensingOptions lic = sp.GetRequiredService<IOptions<DaltedorOptions>>().Value.Licensing;
            var handler = new HttpClientHandler();
            // The certificate callback is replaced only when AllowInsecureTls is set; otherwise
            // default TLS validation applies. The warning is logged once, when the singleton is
            // created.
            if (lic.AllowInsecureTls)
            {
                // Dev only: accept the self-signed SLS certificate.
                handler.ServerCertificateCustomValidationCallback = HttpClientHandler.DangerousAcceptAnyServerCertificateValidator;
                sp.GetRequiredService<ILoggerFactory>().CreateLogger("Licensing").LogWarning(
                    "AllowInsecureTls is ON — accepting ANY certificate for the licensing/account host ({Host}). " +
                    "This must only be enabled against the self-signed dev SLS box, never in production.", lic.SlsBaseUrl);
            }
            // BaseAddress needs a trailing slash so relative "licensing/..." calls resolve beneath it.
            return new SlsClient(new HttpClient(handler)
            {
                BaseAddress = new Uri(lic.SlsBaseUrl.TrimEnd('/') + "/"),
            });
        });
        // Assembles LicenseService from the other licensing singletons. Its clock delegate
        // resolves IDaltedorClock on every call, so each time read comes from the DALTEDOR clock
        // at that moment.
        builder.Services.AddSingleton(sp =>
        {
            // A blank or whitespace DefyKey leaves freeReg null. The file version comes from the
            // running executable, or from the assembly file when ProcessPath is null.
            DaltedorOptions opts = sp.GetRequiredService<IOptions<DaltedorOptions>>().Value;
            // Free registration is only set up when a key is configured.
            LicenseService.FreeRegistration? freeReg = string.IsNullOrWhiteSpace(opts.Diagnostics.DefyKey)
                ? null
                : new LicenseService.FreeRegistration(
                    opts.Licensing.ProductKey,
                    opts.Diagnostics.DefyKey,
                    FileVersionInfo.GetVersionInfo(Environment.ProcessPath ?? typeof(LicenseService).Assembly.Location).FileVersion);
            return new LicenseService(
                sp.GetRequiredService<SlsClient>(),
                sp.GetRequiredService<LicenseStore>(),
                sp.GetRequiredService<LicenseTokenVerifier>(),
                DeviceFingerprint.Compute(),
                freeReg,
                // Keyed to DALTEDOR time, not the workstation clock.
                () => new DateTimeOffset(sp.GetRequiredService<IDaltedorClock>().GetUtcTime(), TimeSpan.Zero));
        });
        // Registered first as a singleton, then forwarded to AddHostedService, so the background
        // instance is the same object that endpoints get injected. Using AddHostedService<T> alone
        // would create a second, separate instance.
        builder.Services.AddSingleton<TurnoverSyncService>();
        builder.Services.AddHostedService(sp => sp.GetRequiredService<TurnoverSyncService>());
        // LicenseGate is consulted by both signing routes before any invoice is signed.
        builder.Services.AddSingleton<LicenseGate>();
        builder.Services.AddSingleton<DiagnosticsUploadService>();
        // The same singleton-then-forward pattern is used for the health and diagnostics services,
        // so DiagnosticsUploadService in /diagnostics/send is the instance that also runs in the
        // background.
        builder.Services.AddSingleton<NativeHelperHealthService>();
        builder.Services.AddHostedService(sp => sp.GetRequiredService<NativeHelperHealthService>());
        builder.Services.AddHostedService(sp => sp.GetRequiredService<DiagnosticsUploadService>());
        // The OIDC settings come from the Licensing section. AllowInsecureTls is passed through,
        // so the same switch affects the sign-in client.
        builder.Services.AddSingleton(sp =>
        {
            LicensingOptions lic = sp.GetRequiredService<IOptions<DaltedorOptions>>().Value.Licensing;
            return new DefyAccountSignIn(new OidcConfig(
                lic.OidcIssuer, lic.OidcClientId, lic.OidcRedirectPorts, lic.OidcScope, lic.AllowInsecureTls));
        });
        // Registered only as a hosted service, so it cannot be injected into endpoints.
        builder.Services.AddHostedService<LicenseBackgroundService>();
    }

    /// <summary>Maps the DALTEDOR HTTP endpoints onto the host.</summary>
    public static void MapEndpoints(WebApplication app)
    {
        // Static files are served first so that /swagger-legacy.css, injected into the Swagger UI
        // below, can be found. UseSwagger serves the JSON documents at
        // /swagger/{name}/swagger.json.
        app.UseStaticFiles();
        app.UseSwagger();
        app.UseSwaggerUI(c =>
        {
            c.SwaggerEndpoint("/swagger/v3/swagger.json", "PELTANIX ESDC API (v3)");
            c.SwaggerEndpoint("/swagger/legacy-v2/swagger.json", "Legacy V2 - shutting down 2026-12-31");
            // The retiring V2 endpoints are shaded in the rendered UI.
            c.InjectStylesheet("/swagger-legacy.css");
        });
        // With no policy name, UseCors applies the default loopback-origin policy registered in
        // ConfigureServices to everything mapped after it.
        app.UseCors();

        // Echo a POS orderId/RequestId header back on the v3 invoice endpoint so a POS can correlate a request with its signed invoice.
        app.Use(async (context, next) =>
        {
            // The match is a substring test, so POSTs to /api/v3/invoices/validate, /preview,
            // /journal and similar routes also get the header echoed. The header is set before
            // next() runs, so it is written before the response starts.
            if (context.Request.Path.HasValue &&
                context.Request.Path.Value.Contains("api/v3/invoices") &&
                HttpMethods.IsPost(context.Request.Method) &&
                context.Request.Headers.TryGetValue("RequestId", out var requestId) &&
                !string.IsNullOrEmpty(requestId))
            {
                context.Response.Headers["RequestId"] = requestId.ToString();
            }

            // The echo never blocks a request: every request continues down the pipeline whether
            // or not the header was copied.
            await next();
        });

        // Request log for /api calls. With DALTEDOR_HTTP_CAPTURE=1 the request and response bodies are
        // captured too (PIN bodies redacted). Status polls are logged at Debug level only.
        bool httpCapture = Environment.GetEnvironmentVariable("DALTEDOR_HTTP_CAPTURE") == "1";
        // The match is exact and case-insensitive against Request.Path, which excludes the query
        // string. "/api/v3/status?reader=x" therefore logs at Debug, while "/api/v3/status/" with
        // a trailing slash logs at Information.
        var quietPollPaths = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
            { "/api/v3/status", "/api/v3/se/safety", "/api/v3/audit/status", "/api/v3/audit/history" };
        // Wraps every request. Body capture happens only when DALTEDOR_HTTP_CAPTURE was exactly
        // "1" at MapEndpoints time, since the variable is read once. The one-line summary is
        // written for /api paths only.
        app.Use(async (HttpContext context, RequestDelegate next) =>
        {
            var sw = Stopwatch.StartNew();
            string path = context.Request.Path.Value ?? string.Empty;
            bool isApi = context.Request.Path.StartsWithSegments("/api");
            if (httpCapture && isApi)
            {
                string requestBody = string.Empty;
                if (HttpMethods.IsPost(context.Request.Method) || HttpMethods.IsPut(context.Request.Method))
                {
                    // Buffering lets this middleware read the body and the endpoint read it again.
                    // Position is rewound to 0 straight after the read; without that, model
                    // binding would see an empty stream.
                    context.Request.EnableBuffering();
                    // leaveOpen keeps the request body open when this reader is disposed at the
                    // end of the scope. bufferSize -1 selects the default buffer size.
                    using var bodyReader = new StreamReader(context.Request.Body, Encoding.UTF8, true, -1, leaveOpen: true);
                    requestBody = await bodyReader.ReadToEndAsync();
                    context.Request.Body.Position = 0;
                    // Any path containing "pin", case-insensitive, is redacted. That covers
                    // /api/pin, /api/v3/pin, /api/v3/se/verify-pin and /api/Status/VerifyPin.
                    // Other bodies over 800 characters are cut to 800 plus an ellipsis.
                    if (path.Contains("pin", StringComparison.OrdinalIgnoreCase))
                        requestBody = "[PIN redacted]";
                    else if (requestBody.Length > 800)
                        requestBody = requestBody.Substring(0, 800) + "…";
                }
                app.Logger.LogInformation("CAP >> {Method} {Path} ct={CT} req={Body}",
                    context.Request.Method, path, context.Request.ContentType ?? "-", requestBody);

                // The response stream is swapped for a MemoryStream so the body can be logged. The
                // finally block copies it back to the real stream and restores it, so the client
                // still gets its response even when a later component throws.
                Stream originalBody = context.Response.Body;
                using var buffer = new MemoryStream();
                context.Response.Body = buffer;
                try
                {
                    await next(context);
                }
                finally
                {
                    buffer.Position = 0;
                    string contentType = context.Response.ContentType ?? string.Empty;
                    // Only content types containing "json" or "text" are decoded; anything else is
                    // summarised by byte count. The StreamReader is not disposed, which leaves the
                    // buffer open for the copy below.
                    string respBody = contentType.Contains("json") || contentType.Contains("text")
                        ? await new StreamReader(buffer).ReadToEndAsync()
                        : $"[binary {buffer.Length}B]";
                    if (respBody.Length > 800)
                        respBody = respBody.Substring(0, 800) + "…";
                    // The buffer is rewound a second time because reading it for the log moved the
                    // position to the end.
                    buffer.Position = 0;
                    await buffer.CopyToAsync(originalBody);
                    context.Response.Body = originalBody;
                    app.Logger.LogInformation("CAP << {Status} {Path} resp={Body}", context.Response.StatusCode, path, respBody);
                }
            }
            else
            {
                await next(context);
            }

            // The elapsed time includes the capture work above when capture is on.
            sw.Stop();
            if (isApi)
            {
                // GetService returns null when no ISePinCache is registered, and a cache with no
                // PIN has a null Uid; both cases log "-".
                string cachedUid = context.RequestServices.GetService<ISePinCache>()?.Uid ?? "-";
                LogLevel level = quietPollPaths.Contains(path) ? LogLevel.Debug : LogLevel.Information;
                app.Logger.Log(level, "HTTP {Method} {Path} -> {Status} ({Ms}ms) uid={Uid}",
                    context.Request.Method, path, context.Response.StatusCode, sw.ElapsedMilliseconds, cachedUid);
            }
        });

        // The root greeting is excluded from both OpenAPI documents, so the inclusion predicate
        // never sees it.
        app.MapGet("/", () => "Hello, this is PELTANIX ESDC!").ExcludeFromDescription();

        // Every v3 route below is relative to this prefix, which is also what puts it in the v3
        // document.
        RouteGroupBuilder v3 = app.MapGroup("/api/v3");
        // Opening a session and disposing it at once is the whole probe: success gives "0000", and
        // any exception gives "1300" (the GscDescriptions entry for a missing smart card).
        // available is always true.
        v3.MapGet("/attention", (ISmartCardService cards, ISecureElementService se, string? reader) =>
        {
            string attention;
            try
            {
                using var _ = se.OpenSession(reader);
                attention = "0000";
            }
            catch
            {
                attention = "1300";
            }

            // A null naming policy keeps ATT_GSC and the other names exactly as written.
            return Results.Json(new { available = true, readers = cards.ListReaders(), ATT_GSC = attention },
                new JsonSerializerOptions { PropertyNamingPolicy = null });
        })
        .WithName("GetAttention");

        // Builds the v3 status from the card, the PIN cache and the stores. If the card cannot be
        // read, uid stays empty and each store is queried with the empty string.
        v3.MapGet("/status", (ISecureElementService se, ISmartCardService cards, ISePinCache pinCache, ITaxRateStore taxRates, IConfigurationStore configStore, IDaltedorClock clock, IOptions<DaltedorOptions> options, ITaxCoreEndpoint endpoint, IInvoiceRecordStore invoices, string? reader) =>
        {
            DaltedorOptions opts = options.Value;
            DeviceIdentity dev = opts.Device;
            DateTime now = clock.DaltedorNow();
            var gsc = new List<string>();
            string uid = string.Empty;
            string seVersion = string.Empty;
            bool isAuditRequired = false, cardUnavailable = false;

            try
            {
                // The session spans certificate parsing and the amount query, so any failure in
                // these steps, including a parse error, is treated as an absent card.
                using var session = se.OpenSession(reader);
                TaxCoreCertificateInfo cert = TaxCoreCertificate.Parse(session.ExportCertificate());
                uid = cert.Uid;
                // Reading status also re-points ITaxCoreEndpoint at the API URL found in the
                // inserted card's certificate, which other routes then use.
                endpoint.SetFromCertificateUrl(cert.TaxCoreApiUrl);
                seVersion = session.Version.ToString();
                AmountStatus amounts = session.GetAmountStatus();

                // Audit: SALE+REFUND at/over the limit.
                if (amounts.Limit > 0 && amounts.SaleRefund >= amounts.Limit)
                {
                    // For example, with Limit 1000 and SaleRefund 1000, "1400" (Audit Required) is
                    // added. A Limit of 0 never triggers it.
                    isAuditRequired = true;
                    gsc.Add("1400");
                }
            }
            catch
            {
                // Any failure adds "1300" and marks the card unavailable, which changes how
                // ShouldClearPinCache decides below.
                gsc.Add("1300");
                cardUnavailable = true;
            }

            // This runs before isPinRequired is computed, so a PIN cached for another card, or for
            // a card that has been pulled, is reported as required.
            if (ShouldClearPinCache(pinCache, uid, cardUnavailable, cards))
                pinCache.Clear();

            // The PIN itself is discarded; only whether one is cached matters here.
            bool isPinRequired = !pinCache.TryGet(out _);
            // No configuration is read without a UID, which leaves SupportedLanguages empty in the
            // response.
            ConfigurationData? config = string.IsNullOrEmpty(uid) ? null : configStore.Read(uid);

            // TaxCoreApi reports the certificate URL when the endpoint was set from a certificate,
            // and otherwise the configured Host.
            return Results.Json(new StatusResponseDto
            {
                IsPinRequired = isPinRequired,
                AuditRequired = isAuditRequired,
                DaltedorDateTime = now,
                ProtocolVersion = dev.ProtocolVersion,
                SecureElementVersion = seVersion,
                HardwareVersion = dev.HardwareVersion,
                SoftwareVersion = dev.SoftwareVersion,
                DeviceSerialNumber = dev.DeviceSerialNumber,
                Make = dev.Make,
                Model = dev.Model,
                Gsc = gsc,
                TaxCoreApi = endpoint.IsFromCertificate ? endpoint.BaseUri.ToString() : opts.Host,
                CurrentTaxRates = taxRates.GetActiveTaxRateGroup(now, uid),
                AllTaxRates = taxRates.GetAll(uid).ToArray(),
                SupportedLanguages = config?.TaxCorePublicConfiguration?.SupportedLanguages ?? [],
                LastInvoiceNumber = invoices.GetLastInvoiceNumber(uid),
                UID = uid,
            }, CamelCaseCaseSensitive);
        })
            .WithName("GetStatus");

        // Environment parameters - the endpoints published in this DALTEDOR's certificate.
        // Read off the card; no PIN needed.
        v3.MapGet("/environment-parameters", (ISecureElementService se, IConfigurationStore configStore, ILoggerFactory lf, string? reader) =>
        {
            // A failure to read the card returns 503 with the exception text and never reaches the
            // configuration store.
            string uid;
            try
            {
                using var session = se.OpenSession(reader);
                uid = TaxCoreCertificate.Parse(session.ExportCertificate()).Uid;
            }
            catch (Exception e)
            {
                lf.CreateLogger("Internal.DaltedorApi").LogWarning(e,
                    "GetTaxCoreParams: no card available to identify the device.");
                return Results.Json(new { error = "No card available to identify the device: " + e.Message },
                    statusCode: StatusCodes.Status503ServiceUnavailable);
            }

            // A card that has no saved public configuration yet gets "2400" (Not configured) as a
            // 400 response.
            TaxCorePublicConfiguration? saved = configStore.Read(uid)?.TaxCorePublicConfiguration;
            return saved is not null ? Results.Ok(saved) : GscError(lf.CreateLogger("Pos.Fiscalization"), "2400");
        })
            .WithName("GetTaxCoreParams")
            .ExcludeFromDescription();

        // Everything, including the tax-rate store calls, is inside the try. A failure in the
        // store also returns 503 with the "no card" wording.
        v3.MapGet("/tax-rates", (ITaxRateStore taxRates, IDaltedorClock clock, ISecureElementService se, ILoggerFactory lf, string? reader) =>
        {
            try
            {
                using var session = se.OpenSession(reader);
                string uid = TaxCoreCertificate.Parse(session.ExportCertificate()).Uid;
                return Results.Ok(new
                {
                    currentTaxRates = taxRates.GetActiveTaxRateGroup(clock.DaltedorNow(), uid),
                    allTaxRates = taxRates.GetAll(uid),
                });
            }
            catch (Exception e)
            {
                lf.CreateLogger("Internal.DaltedorApi").LogWarning(e, "GetTaxRates: no card available.");
                return Results.Json(new { error = "No card available to select tax rates: " + e.Message },
                    statusCode: StatusCodes.Status503ServiceUnavailable);
            }
        })
            .WithName("GetTaxRates")
            .ExcludeFromDescription();

        // Runs through RunOnCard, so card errors share its 400/503 mapping and logging.
        // EnsureLoaded receives the open session and the UID, and the key is returned as
        // SubjectPublicKeyInfo PEM.
        v3.MapGet("/encryption-certificate", (ISecureElementService se, ITaxCorePublicKeyProvider keyProvider, ILoggerFactory lf, string? reader) =>
            RunOnCard(se, reader, lf, s =>
            {
                string uid = TaxCoreCertificate.Parse(s.ExportCertificate()).Uid;
                RSA rsa = keyProvider.EnsureLoaded(s, uid);
                return new { publicKeyPem = rsa.ExportSubjectPublicKeyInfoPem() };
            }))
            .WithName("GetEncryptionCertificate")
            .ExcludeFromDescription();

        // Works in two stages with different failure codes: reading the certificate fails with
        // 503, and initialisation fails with 400. The session is disposed before InitializeAsync,
        // so the card is not held during initialisation.
        v3.MapPost("/initialize", async (ISecureElementService se, IDaltedorInitializationService init, ILoggerFactory lf, string? reader, CancellationToken ct) =>
        {
            byte[] certDer;
            try
            {
                using var session = se.OpenSession(reader);
                certDer = session.ExportCertificate();
            }
            catch (Exception e)
            {
                lf.CreateLogger("Internal.Initialization").LogError(e,
                    "Initialize: no card available to read the certificate.");
                return Results.Json(new { error = e.Message },
                    statusCode: StatusCodes.Status503ServiceUnavailable);
            }

            try
            {
                // Only the DER bytes are passed on. The response fields come from the parsed
                // certificate and the configuration returned by the initialisation service.
                DaltedorInitializationResult result = await init.InitializeAsync(certDer, ct);
                return Results.Ok(new
                {
                    environment = result.Configuration.EnvironmentName,
                    apiUrl = result.ApiUrl,
                    uid = result.Certificate.Uid,
                    tin = result.Certificate.Tin,
                    businessName = result.Certificate.Organization,
                    vsdc = result.Configuration.Endpoints?.Vsdc,
                    ntpServer = result.Configuration.NtpServer,
                    timeSynchronized = result.TimeSynchronized,
                    supportedLanguages = result.Configuration.SupportedLanguages,
                });
            }
            catch (Exception e)
            {
                lf.CreateLogger("Internal.Initialization").LogError(e, "Initialize: failed.");
                return Results.Json(new { error = e.Message }, statusCode: StatusCodes.Status400BadRequest);
            }
        })
            .WithName("Initialize")
            .ExcludeFromDescription();

        // Validates the PIN against the Secure Element, caches it for signing and answers with the
        // status code (0100 on success).
        v3.MapPost("/pin", async (HttpRequest req, ISecureElementService se, ISePinCache pinCache, ITokenService tokens, IDaltedorApiClient api, ICommandProcessor commandProcessor, ITaxRateStore taxRates, TaxRateProvisioning taxProvisioning, ITaxCoreEndpoint endpoint, ICaChainResolver caChainResolver, IPinLockoutStore pinLockout, IDaltedorClock clock, ILoggerFactory lf, LicenseService licenseSvc, IOptions<DaltedorOptions> notifyOptions, string? reader, CancellationToken ct) =>
        {
            // The body is read as raw text, not JSON, and only digits are kept. For example,
            // "1234" with quotes and "12 34\n" both become "1234". A body with no digits clears
            // the cache and answers "2100".
            using var body = new StreamReader(req.Body);
            string raw = await body.ReadToEndAsync();
            // POS may send different PIN lengths, so strip any non-digit characters.
            string pin = new(raw.Where(char.IsDigit).ToArray());
            if (string.IsNullOrEmpty(pin))
            {
                pinCache.Clear();
                return GscError(req, "2100");
            }

            byte[] certDer;
            string uid;
            try
            {
                // This probe session is disposed before the lockout prompt, so the card is not
                // held while waiting for an administrator. It also re-points ITaxCoreEndpoint at
                // the certificate's URL.
                using var probe = se.OpenSession(reader);
                certDer = probe.ExportCertificate();
                TaxCoreCertificateInfo certInfo = TaxCoreCertificate.Parse(certDer);
                uid = certInfo.Uid;
                endpoint.SetFromCertificateUrl(certInfo.TaxCoreApiUrl);
            }
            catch (Exception e)
            {
                lf.CreateLogger("Pos.Pin").LogWarning(e, "VerifyPIN: no card available to read the certificate.");
                pinCache.Clear();
                return GscError(req, "1300");
            }

            // Local operator lockout active - require an explicit Windows-administrator approval
            // before even talking to the card (the whole point is to avoid burning SE tries).
            if (pinLockout.RequiresElevation(uid))
            {
                // The notice is fire-and-forget; its task is discarded, so it never delays or
                // fails the PIN call.
                _ = NotifyAdminAsync(licenseSvc, notifyOptions, "pin.elevation_requested", "warning",
                    $"Card {uid}: too many wrong PIN attempts ({pinLockout.GetFailureCount(uid)}). Windows-administrator approval requested.", ct);
                // A decline, a timeout or a missing desktop all return false (see
                // AdministratorApprovesAsync). The cache is then cleared and "2110" is returned
                // without the card ever being asked to verify.
                if (!await AdministratorApprovesAsync(PinBlockMessage(uid, pinLockout), ct))
                {
                    pinCache.Clear();
                    _ = NotifyAdminAsync(licenseSvc, notifyOptions, "pin.elevation_declined", "warning", $"Card {uid}: administrator approval was declined or timed out — attempt blocked.", ct);
                    return GscError(req, "2110");
                }
            }

            try
            {
                // The PIN is verified in its own session. RecordSuccess runs only if VerifyPin
                // returned without throwing.
                using (var session = se.OpenSession(reader))
                    session.VerifyPin(pin.AsSpan());
                pinLockout.RecordSuccess(uid);
            }
            catch (SecureElementException sex)
            {
                // Any secure-element failure clears the cached PIN, so a later sign cannot use a
                // PIN from before the failure.
                pinCache.Clear();
                // Only PosCode 2100 counts toward the local lockout; other card errors leave the
                // failure count unchanged.
                if (sex.PosCode == 2100)
                {
                    pinLockout.RecordFailure(uid);
                    NotifyIfCardNowLockedAsync(se, reader, uid, licenseSvc, notifyOptions, ct); // card-side blocked (now 0 tries left)?
                }
                ILogger pinLog = lf.CreateLogger("Pos.Pin");
                // The mask matches the whole 0x63Cx family, and the low nibble is logged as the
                // attempts left. For example, 0x63C2 gives 0x63C0 after masking, so 2 attempts are
                // reported.
                if ((sex.StatusWord & 0xFFF0) == 0x63C0)
                {
                    pinLog.LogWarning(
                        "Wrong PIN entered for card {Uid}: {Remaining} attempt(s) left before the card blocks itself. What to do: check the PIN before trying again.",
                        uid, sex.StatusWord & 0x0F);
                }
                else if (sex.StatusWord == 0x6983)
                {
                    pinLog.LogError(
                        "Card {Uid} is BLOCKED: too many wrong PINs. It cannot sign until unblocked. What to do: contact FRCS to unblock the card (PUK) or issue a new one.", uid);
                }
                else
                {
                    pinLog.LogWarning("PIN check failed for card {Uid}: {Explanation}", uid, sex.Explain());
                }
                // A null PosCode falls back to 1300. Codes are zero-padded to four digits, for
                // example 100 becomes "0100", while 2100 stays "2100".
                return GscError(req, (sex.PosCode ?? 1300).ToString().PadLeft(4, '0'));
            }
            catch (Exception e)
            {
                lf.CreateLogger("Pos.Pin").LogError(e, "VerifyPIN failed unexpectedly for {Uid}.", uid);
                pinCache.Clear();
                return GscError(req, "1300");
            }

            // The PIN is cached for this UID only after a successful verify. Later provisioning
            // failures do not undo it.
            pinCache.Set(pin, uid);

            // Pre-fetch the certificate chain so later offline signs find it in the local cache.
            // Failure is non-fatal: log it and let the next PIN call retry.
            try
            {
                // The leaf certificate is rebuilt from the DER bytes read earlier, so no second
                // card session is needed. Any failure is only logged.
                using var leaf = System.Security.Cryptography.X509Certificates.X509CertificateLoader.LoadCertificate(certDer);
                await caChainResolver.ResolveAsync(leaf, ct);
            }
            catch (Exception e)
            {
                lf.CreateLogger("Provisioning").LogWarning(
                    "PIN accepted, but FRCS security certificates could not be downloaded ({Reason}). Usually no internet; it is retried later.",
                    e.GetBaseException().Message);
            }

            // Provisioning right after the PIN succeeds: log in and load the card's tax rates when
            // none are active or provisioning is due. Failure is non-fatal: the PIN is already accepted.
            try
            {
                // AcquireTokenAsync gets a fresh char array copied from the PIN string.
                await tokens.AcquireTokenAsync(pin.ToCharArray(), uid, reader);
                // Commands are fetched only when no tax-rate group is active for the card at
                // DALTEDOR time, or when provisioning is flagged as due.
                if (taxRates.GetActiveTaxRateGroup(clock.DaltedorNow(), uid) is null || taxProvisioning.NeedsProvisioning(uid))
                {
                    // A null response from the API is treated as an empty command list.
                    DaltedorCommand[] cloudCommands = await api.GetAsync<DaltedorCommand[]>("api/v3/daltedor/commands") ?? [];
                    if (cloudCommands.Length > 0)
                    {
                        IReadOnlyList<CommandStatusResult> processed;
                        // The commands are applied in a new session. The results are reported back
                        // with default as the token, so aborting the HTTP request does not cancel
                        // the report.
                        using (var session = se.OpenSession(reader))
                            processed = commandProcessor.Process(cloudCommands, uid, session);
                        await CommandNotifier.NotifyAllProcessedAsync(api, processed, lf.CreateLogger("Commands"), default);
                    }
                    // Marked provisioned even when the server returned no commands, so the next
                    // PIN call skips the fetch unless rates are missing or provisioning becomes
                    // due again.
                    taxProvisioning.MarkProvisioned(uid);
                }
            }
            catch (Exception e)
            {
                lf.CreateLogger("Provisioning").LogWarning(
                    "PIN accepted, but FRCS could not be reached to log in and load tax rates ({Reason}). What to do: check the internet connection; signing works offline with the tax rates already loaded.",
                    e.GetBaseException().Message);
            }

            // Success goes through the same text-or-JSON answer as the errors, with "0100" (Pin
            // OK).
            return GscError(req, "0100");
        })
            .WithName("VerifyPIN");

        // Reloads the card's tax rates from the server using the cached PIN.
        v3.MapPost("/tax-rates/resync", async (ISecureElementService se, ISePinCache pinCache, ITokenService tokens, IDaltedorApiClient api, ICommandProcessor commandProcessor, ITaxRateStore taxRates, TaxRateProvisioning taxProvisioning, ITaxCoreEndpoint endpoint, IDaltedorClock clock, ILoggerFactory lf, LicenseService licenseSvc, IOptions<DaltedorOptions> notifyOptions, string? reader, CancellationToken ct) =>
        {
            // Needs a PIN already cached by POST /pin; without one the answer is "1500" (Pin Code
            // Required), logged and returned as 400.
            if (!pinCache.TryGet(out char[]? pin))
            {
                return GscError(lf.CreateLogger("Pos.Fiscalization"), "1500");
            }

            try
            {
                string uid;
                using (var session = se.OpenSession(reader))
                {
                    TaxCoreCertificateInfo cert = TaxCoreCertificate.Parse(session.ExportCertificate());
                    uid = cert.Uid;
                    endpoint.SetFromCertificateUrl(cert.TaxCoreApiUrl);
                }

                // Uses the cached PIN array directly. The finally block below zeroes it whether
                // the resync succeeds or fails.
                await tokens.AcquireTokenAsync(pin!, uid, reader);
                DaltedorCommand[] commands = await api.GetAsync<DaltedorCommand[]>("api/v3/daltedor/commands") ?? [];
                if (commands.Length > 0)
                {
                    IReadOnlyList<CommandStatusResult> processed;
                    using (var session = se.OpenSession(reader))
                        processed = commandProcessor.Process(commands, uid, session);
                    await CommandNotifier.NotifyAllProcessedAsync(api, processed, lf.CreateLogger("Commands"), default);
                }

                taxProvisioning.MarkProvisioned(uid);
                DaltedorTaxRateGroup? active = taxRates.GetActiveTaxRateGroup(clock.DaltedorNow(), uid);
                // rateCount adds up the rates across all categories of the active group. For
                // example, categories with 2 and 3 rates give 5. With no active group, groupId and
                // rateCount are both 0.
                return Results.Ok(new
                {
                    resynced = true,
                    groupId = active?.GroupId ?? 0,
                    rateCount = active != null ? active.TaxCategories.Sum(c => c.TaxRates.Count) : 0,
                    commandsProcessed = commands.Length,
                });
            }
            catch (Exception e)
            {
                lf.CreateLogger("TaxResync").LogWarning(
                    "Could not reload tax rates from FRCS ({Reason}). What to do: check the internet connection and that the PIN has been entered, then try again.",
                    e.GetBaseException().Message);
                // The admin notice is fire-and-forget. The response is 503 with the exception
                // message whatever the cause of the failure.
                _ = NotifyAdminAsync(licenseSvc, notifyOptions, "connectivity.tax_rate_resync_failed", "warning", "Tax-rate resync failed: " + e.Message, ct);
                return Results.Json(new { message = e.Message }, statusCode: StatusCodes.Status503ServiceUnavailable);
            }
            finally
            {
                Array.Clear(pin!);
            }
        })
            .WithName("ResyncTaxRates")
            .ExcludeFromDescription();

        // RenewAsync finishes before any State property is read, so the response reflects the
        // state after the check-in. offlineGraceUntil comes from State.ExpiresAt.
        v3.MapPost("/license/check-now", async (LicenseService licenseSvc, CancellationToken ct) =>
            Results.Ok(new
            {
                checkedIn = await licenseSvc.RenewAsync(ct),
                edition = licenseSvc.State.Edition.ToString(),
                tier = licenseSvc.State.Tier,
                isActivated = licenseSvc.State.IsActivated,
                isPro = licenseSvc.State.IsPro,
                licenseExpiresAt = licenseSvc.State.LicenseExpiresAt,
                offlineGraceUntil = licenseSvc.State.ExpiresAt,
                lastCheckedInAt = licenseSvc.LastCheckedInAt,
            }))
            .WithName("LicenseCheckNow")
            .ExcludeFromDescription();

        // Passes the service's SendResult through as sent/parts/error, with status 200 even when
        // sending failed.
        v3.MapPost("/diagnostics/send", async (DiagnosticsUploadService diagnostics, CancellationToken ct) =>
        {
            DiagnosticsUploadService.SendResult result = await diagnostics.SendFullAsync(ct);
            return Results.Ok(new { sent = result.Ok, parts = result.Chunks, error = result.Error });
        })
            .WithName("DiagnosticsSend")
            .ExcludeFromDescription();

        // A thin RunOnCard wrapper: the version is read from an open session and returned as a
        // string.
        v3.MapGet("/se/version", (ISecureElementService se, ILoggerFactory lf, string? reader) =>
            RunOnCard(se, reader, lf, s => new { version = s.Version.ToString() }))
            .WithName("GetSeVersion")
            .ExcludeFromDescription();

        // Reports the card's remaining PIN tries without verifying anything, so calling it does
        // not use up a try.
        v3.MapGet("/se/pin-tries", (ISecureElementService se, ILoggerFactory lf, string? reader) =>
            RunOnCard(se, reader, lf, s => new { triesLeft = s.GetPinTriesLeft() }))
            .WithName("GetPinTries")
            .ExcludeFromDescription();

        // Returns the same two AmountStatus values that the status routes compare when deciding
        // whether to add "1400".
        v3.MapGet("/se/amount-status", (ISecureElementService se, ILoggerFactory lf, string? reader) =>
            RunOnCard(se, reader, lf, s =>
            {
                AmountStatus amounts = s.GetAmountStatus();
                return new { saleRefund = amounts.SaleRefund, limit = amounts.Limit };
            }))
            .WithName("GetAmountStatus")
            .ExcludeFromDescription();

        // The session stays open for the whole audit cycle, because RunCycleAsync works on it
        // directly. The hint text depends only on ProofReceived.
        v3.MapPost("/audit/run", async (ISecureElementService se, IAuditOrchestrator audit, ITaxCoreEndpoint endpoint, ILoggerFactory lf, string? reader, CancellationToken ct) =>
        {
            try
            {
                using var session = se.OpenSession(reader);
                TaxCoreCertificateInfo cert = TaxCoreCertificate.Parse(session.ExportCertificate());
                endpoint.SetFromCertificateUrl(cert.TaxCoreApiUrl);
                AuditCycleResult result = await audit.RunCycleAsync(session, cert.Uid, ct);
                return Results.Ok(new
                {
                    amountReset = result.AmountReset,
                    proofReceived = result.ProofReceived,
                    packagesSubmitted = result.PackagesSubmitted,
                    commandsProcessed = result.CommandsProcessed,
                    amountUsedBefore = result.AmountUsedBefore,
                    amountUsedAfter = result.AmountUsedAfter,
                    amountLimit = result.AmountLimit,
                    hint = result.ProofReceived
                        ? "POA applied."
                        : "No POA yet — FRCS needs ~10 min after Start Audit; retry shortly.",
                });
            }
            catch (SecureElementException sex)
            {
                // Card errors return 400 with the status word formatted as four uppercase hex
                // digits; all other errors return 503.
                lf.CreateLogger("Internal.Audit").LogError("Manual audit failed: {Explanation}", sex.Explain());
                return Results.Json(new { error = sex.Message, statusWord = $"0x{sex.StatusWord:X4}" },
                    statusCode: StatusCodes.Status400BadRequest);
            }
            catch (Exception e)
            {
                lf.CreateLogger("Internal.Audit").LogError(e, "RunAudit failed.");
                return Results.Json(new { error = e.Message }, statusCode: StatusCodes.Status503ServiceUnavailable);
            }
        })
            .WithName("RunAudit")
            .ExcludeFromDescription();

        // path is a required query string, so a request without it is rejected by parameter
        // binding before this body runs. The endpoint is re-pointed from the certificate before
        // the export.
        v3.MapPost("/audit/local/export", (ISecureElementService se, ILocalAuditService local, ITaxCoreEndpoint endpoint, ILoggerFactory lf, string path, string? reader) =>
        {
            try
            {
                using var session = se.OpenSession(reader);
                endpoint.SetFromCertificateUrl(TaxCoreCertificate.Parse(session.ExportCertificate()).TaxCoreApiUrl);
                return Results.Ok(local.Export(session, path));
            }
            catch (SecureElementException sex)
            {
                lf.CreateLogger("Internal.Audit").LogError("Local audit export (USB) failed: {Explanation}", sex.Explain());
                return Results.Json(new { error = sex.Message, statusWord = $"0x{sex.StatusWord:X4}" },
                    statusCode: StatusCodes.Status400BadRequest);
            }
            catch (Exception e)
            {
                lf.CreateLogger("Internal.Audit").LogError(e, "LocalAuditExport failed.");
                return Results.Json(new { error = e.Message }, statusCode: StatusCodes.Status503ServiceUnavailable);
            }
        })
            .WithName("LocalAuditExport")
            .ExcludeFromDescription();

        // Unlike export, import does not read the certificate or touch ITaxCoreEndpoint. It opens
        // a session and passes it to Import together with the path.
        v3.MapPost("/audit/local/import", (ISecureElementService se, ILocalAuditService local, ILoggerFactory lf, string path, string? reader) =>
        {
            try
            {
                using var session = se.OpenSession(reader);
                return Results.Ok(local.Import(session, path));
            }
            catch (FileNotFoundException e)
            {
                // This catch has to come before the general one: a missing commands file is the
                // only case mapped to 404.
                lf.CreateLogger("Internal.Audit").LogWarning(e, "LocalAuditImport: commands file not found.");
                return Results.Json(new { error = e.Message }, statusCode: StatusCodes.Status404NotFound);
            }
            catch (SecureElementException sex)
            {
                lf.CreateLogger("Internal.Audit").LogError("Local audit import (USB) failed: {Explanation}", sex.Explain());
                return Results.Json(new { error = sex.Message, statusWord = $"0x{sex.StatusWord:X4}" },
                    statusCode: StatusCodes.Status400BadRequest);
            }
            catch (Exception e)
            {
                lf.CreateLogger("Internal.Audit").LogError(e, "LocalAuditImport failed.");
                return Results.Json(new { error = e.Message }, statusCode: StatusCodes.Status503ServiceUnavailable);
            }
        })
            .WithName("LocalAuditImport")
            .ExcludeFromDescription();

        // Exposes CardSafety's computed status, including the used fraction and lock flags, for a
        // card read through RunOnCard.
        v3.MapGet("/se/safety", (ISecureElementService se, ILoggerFactory lf, string? reader) =>
            RunOnCard(se, reader, lf, s =>
            {
                CardSafetyStatus safety = CardSafety.GetStatus(s);
                return new
                {
                    pinTriesLeft = safety.PinTriesLeft,
                    pinBlocked = safety.PinBlocked,
                    amountUsed = safety.AmountUsed,
                    amountLimit = safety.AmountLimit,
                    amountRemaining = safety.AmountRemaining,
                    usedFraction = safety.UsedFraction,
                    amountLocked = safety.AmountLocked,
                };
            }))
            .WithName("GetCardSafety")
            .ExcludeFromDescription();

        // The same DER bytes feed both the TaxCore parser and an X509 certificate. NotBefore and
        // NotAfter are read before the using disposes the certificate. Like the status routes,
        // reading identity re-points ITaxCoreEndpoint.
        v3.MapGet("/se/identity", (ISecureElementService se, ITaxCoreEndpoint endpoint, ILoggerFactory lf, string? reader) =>
            RunOnCard(se, reader, lf, s =>
            {
                byte[] der = s.ExportCertificate();
                TaxCoreCertificateInfo info = TaxCoreCertificate.Parse(der);
                endpoint.SetFromCertificateUrl(info.TaxCoreApiUrl);
                using var cert = X509CertificateLoader.LoadCertificate(der);
                return new
                {
                    uid = info.Uid,
                    tin = info.Tin,
                    businessName = info.Organization,
                    locationName = info.OrganizationUnit,
                    address = info.StreetAddress,
                    state = info.State,
                    locality = info.Locality,
                    country = info.Country,
                    commonName = info.CommonName,
                    issuerOrg = info.IssuerOrganization,
                    issuerName = info.IssuerCommonName,
                    issuerCountry = info.IssuerCountry,
                    taxCoreApiUrl = info.TaxCoreApiUrl,
                    vsdcUrl = info.VsdcUrl,
                    validFrom = cert.NotBefore,
                    validTo = cert.NotAfter,
                };
            }))
            .WithName("GetSeIdentity")
            .ExcludeFromDescription();

        // Takes a JSON PinRequest instead of raw text and never reads or writes ISePinCache. It
        // applies the same lockout and administrator-approval rules as POST /pin, but answers JSON
        // with a verified flag or the card error.
        v3.MapPost("/se/verify-pin", async (PinRequest request, ISecureElementService se, IPinLockoutStore pinLockout, LicenseService licenseSvc, IOptions<DaltedorOptions> notifyOptions, ILoggerFactory lf, string? reader, CancellationToken ct) =>
        {
            string uid;
            try
            {
                using var session = se.OpenSession(reader);
                uid = TaxCoreCertificate.Parse(session.ExportCertificate()).Uid;
            }
            catch (Exception e)
            {
                lf.CreateLogger("Internal.Pin").LogWarning(e, "SeVerifyPin: no card available to identify the device.");
                return Results.Json(new { error = e.Message }, statusCode: StatusCodes.Status503ServiceUnavailable);
            }

            if (pinLockout.RequiresElevation(uid))
            {
                _ = NotifyAdminAsync(licenseSvc, notifyOptions, "pin.elevation_requested", "warning",
                    $"Card {uid}: too many wrong PIN attempts ({pinLockout.GetFailureCount(uid)}). Windows-administrator approval requested.", ct);
                if (!await AdministratorApprovesAsync(PinBlockMessage(uid, pinLockout), ct))
                {
                    _ = NotifyAdminAsync(licenseSvc, notifyOptions, "pin.elevation_declined", "warning", $"Card {uid}: administrator approval was declined or timed out — attempt blocked.", ct);
                    return Results.Json(new
                    {
                        error = "Too many consecutive wrong PINs for this card; a Windows administrator must approve to try again.",
                        posCode = 2110,
                    }, statusCode: StatusCodes.Status400BadRequest);
                }
            }

            try
            {
                using var session = se.OpenSession(reader);
                session.VerifyPin(request.Pin.AsSpan());
                // Success resets the lockout counter for this UID, the same way POST /pin does.
                pinLockout.RecordSuccess(uid);
                return Results.Ok(new { verified = true });
            }
            catch (SecureElementException sex)
            {
                // As with POST /pin, only code 2100 counts as a wrong PIN. Here the lock check's
                // task is explicitly discarded.
                if (sex.PosCode == 2100)
                {
                    pinLockout.RecordFailure(uid);
                    _ = NotifyIfCardNowLockedAsync(se, reader, uid, licenseSvc, notifyOptions, ct);
                }
                lf.CreateLogger("Internal.Pin").LogWarning("PIN check failed for card {Uid}: {Explanation}", uid, sex.Explain());
                return Results.Json(new { error = sex.Message, statusWord = $"0x{sex.StatusWord:X4}", posCode = sex.PosCode },
                    statusCode: StatusCodes.Status400BadRequest);
            }
            catch (Exception e)
            {
                lf.CreateLogger("Internal.Pin").LogError(e, "SeVerifyPin failed for {Uid}.", uid);
                return Results.Json(new { error = e.Message }, statusCode: StatusCodes.Status503ServiceUnavailable);
            }
        })
            .WithName("SeVerifyPin")
            .ExcludeFromDescription();

        // Returns the bytes that would be signed for the given DTO, as uppercase hex with two
        // characters per byte. For example, 3 bytes give a 6-character string with length 3.
        v3.MapPost("/invoices/signing-bytes", (SignInvoiceDto dto, IFiscalizationService fisc) =>
        {
            byte[] bytes = fisc.BuildSigningBytes(dto.ToRequest());
            return Results.Ok(new { length = bytes.Length, signingBytesHex = Convert.ToHexString(bytes) });
        })
            .WithName("BuildSigningBytes")
            .ExcludeFromDescription();

        // Reads the body itself instead of binding it, so malformed JSON becomes a logged 400
        // instead of a framework error. A body of literal null becomes an empty request.
        v3.MapPost("/invoices/validate", async (HttpRequest http, IPosInvoiceService pos, ISecureElementService se, ILoggerFactory lf, string? reader) =>
        {
            PosInvoiceRequest request;
            try
            {
                request = await ReadPosRequestAsync(http) ?? new PosInvoiceRequest();
            }
            catch (JsonException e)
            {
                lf.CreateLogger("Internal.Fiscalization").LogWarning(e, "ValidateInvoice: malformed JSON body.");
                return Results.Json(new { message = "Bad Request", error = e.Message }, statusCode: StatusCodes.Status400BadRequest);
            }

            // CardUid is null when no card answers; validation then runs without a card UID.
            List<ValidationError> errors = pos.Validate(request, CardUid(se, reader));
            return errors.Count == 0 ? Results.Ok(new { valid = true }) : Validation(errors);
        })
            .WithName("ValidateInvoice")
            .ExcludeFromDescription();

        // Uses the same body reading and the same null-UID rule as validate, but returns the
        // service's preview object.
        v3.MapPost("/invoices/preview", async (HttpRequest http, IPosInvoiceService pos, ISecureElementService se, ILoggerFactory lf, string? reader) =>
        {
            PosInvoiceRequest request;
            try
            {
                request = await ReadPosRequestAsync(http) ?? new PosInvoiceRequest();
            }
            catch (JsonException e)
            {
                lf.CreateLogger("Internal.Fiscalization").LogWarning(e, "PreviewInvoice: malformed JSON body.");
                return Results.Json(new { message = "Bad Request", error = e.Message }, statusCode: StatusCodes.Status400BadRequest);
            }

            return Results.Ok(pos.Preview(request, CardUid(se, reader)));
        })
            .WithName("PreviewInvoice")
            .ExcludeFromDescription();

        // The typed request is validated even when V2 parsing reported errors. Every V2 parse
        // error is reported as InvalidFieldValue on its field, followed by the POS service's own
        // errors.
        v3.MapPost("/invoices/v2/validate", (InvoiceFiscalizationRequestStringV2 request, IPosInvoiceService pos, ISecureElementService se, string? reader) =>
        {
            PosInvoiceRequest typed = V2InvoiceRequestParser.Parse(request, out var v2Errors);
            List<ValidationError> posErrors = pos.Validate(typed, CardUid(se, reader));

            if (v2Errors.Count == 0 && posErrors.Count == 0)
                return Results.Ok(new { valid = true });

            IEnumerable<ValidationError> all = v2Errors.Select(e =>
                    new ValidationError(e.Field, ValidationCode.InvalidFieldValue))
                .Concat(posErrors);

            return Validation(all);
        })
            .WithName("ValidateInvoiceV2")
            .ExcludeFromDescription();

        // Renders a PDF from the posted model and QR data, without touching the card or the
        // stores.
        v3.MapPost("/invoices/journal", (JournalRenderRequest request, IJournalService journal) =>
        {
            JournalResult rendered = journal.Build(request.Model, request.QrCodeBase64);
            return Results.File(rendered.Pdf, "application/pdf", "receipt.pdf");
        })
            .WithName("RenderJournal")
            .ExcludeFromDescription();

        // Primary signing endpoint. The PIN comes from the cache filled by POST /api/v3/pin.
        v3.MapPost("/invoices", async (InvoiceRequestStringV3 request, HttpRequest http, IPosInvoiceService pos, ISecureElementService se, ISePinCache pinCache, IConfigurationStore configStore, LicenseGate gate, RequestIdLock requestIdLock, AuditTrigger auditTrigger, ILoggerFactory lf, string? reader, CancellationToken ct) =>
        {
            // Idempotency: concurrent POSTs carrying the same RequestId header are serialized, so a
            // retry finds the earlier result instead of signing twice. The header is optional.
            string? requestId =
                http.Headers.TryGetValue("RequestId", out var ridValues) ? ridValues.ToString() : null;
            // A RequestId longer than 32 characters is rejected as FieldOutOfRange before any lock
            // is taken.
            if (requestId is not null && requestId.Length > 32)
            {
                return Validation([new ValidationError("requestId", ValidationCode.FieldOutOfRange)]);
            }
            // Concurrent calls with the same RequestId wait here one after another. The lease is
            // released when the handler returns, because of the using. A missing or
            // whitespace-only header takes no lock.
            using var requestIdLease = string.IsNullOrWhiteSpace(requestId)
                ? null
                : await requestIdLock.AcquireAsync(requestId!, ct).ConfigureAwait(false);

            // Parse errors are returned before the PIN cache is checked, so a malformed request
            // gets 400 validation details even when no PIN is cached.
            PosInvoiceRequest? typedRequest = InvoiceRequestParserV3.Parse(request, out List<ValidationError> parseErrors);
            if (parseErrors.Count > 0)
            {
                lf.CreateLogger("Pos.Fiscalization").LogWarning(
                    "Invoice request rejected at parse: {Errors}",
                    string.Join(", ", parseErrors.Select(e => $"{e.Field}:{e.Code}")));
                return Validation(parseErrors);
            }

            // No cached PIN gives "1500"; the finally block is not reached because the try has not
            // started.
            if (!pinCache.TryGet(out char[]? pin))
            {
                return GscError(lf.CreateLogger("Pos.Fiscalization"), "1500");
            }

            try
            {
                TaxCoreCertificateInfo cert;
                // The session is scoped to the certificate read only, so the card is free again
                // before the gate check and CreateInvoice.
                using (var session = se.OpenSession(reader))
                {
                    cert = TaxCoreCertificate.Parse(session.ExportCertificate());
                }

                // If the cashier authenticated a different card via POST /v3/pin before this
                // sign, the cached PIN is for that card - don't use it.
                string? pinCardUid = pinCache.Uid;
                // The comparison ignores case. On a mismatch the cached PIN is cleared, so the
                // next attempt also needs a fresh PIN call.
                if (pinCardUid != null && !string.Equals(pinCardUid, cert.Uid, StringComparison.OrdinalIgnoreCase))
                {
                    pinCache.Clear();
                    return GscError(lf.CreateLogger("Pos.Fiscalization"), "1500");
                }

                // Refuse to sign if the device isn't ready.
                var decision = await gate.CheckAsync(cert, typedRequest!.InvoiceType.GetValueOrDefault(), typedRequest!.TransactionType.GetValueOrDefault(), default);
                // GscRefusal answers without logging. A refusal that carries no code is reported
                // as "2210".
                if (!decision.Allowed)
                    return GscRefusal(decision.Code ?? "2210");

                // The DALTEDOR picks the verification URL from the card's saved configuration.
                string? verificationUrl = configStore.Read(cert.Uid)?.VerificationURL;
                // Without a saved VerificationURL the device was never configured; only a sandbox card
                // may fall back to the sandbox default.
                if (string.IsNullOrEmpty(verificationUrl) && (cert.TaxCoreApiUrl?.Contains("sandbox", StringComparison.OrdinalIgnoreCase) != true))
                    return GscError(lf.CreateLogger("Pos.Fiscalization"), "2400");

                // The fallback after ?? is reached only for a card whose certificate API URL
                // contains "sandbox"; any other card with no saved URL was already refused with
                // "2400".
                string effectiveVerificationUrl = verificationUrl ?? "https://sandbox.vms.frcs.org.fj/v/?vl=";
                IReadOnlyList<string>? supportedLanguages = configStore.Read(cert.Uid)?.TaxCorePublicConfiguration?.SupportedLanguages;
                // For example, "Accept-Language: en-GB,en;q=0.8" with supported ["en-US"] matches
                // on the two-letter language and answers "en-GB".
                string respondingLanguage = ResolveRespondingLanguage(http.Headers.AcceptLanguage.ToString(), supportedLanguages);

                // The V2 result of CreateInvoice is converted to the v3 DTO. The RequestId is
                // passed along, so GET /invoices/{requestId} can find the outcome later.
                InvoiceResultDto dto = InvoiceResultDto.FromV2(
                    pos.CreateInvoice(typedRequest!, pin!, cert, effectiveVerificationUrl, reader, respondingLanguage,
                                      "", originalRequestId: requestId).V2Result);
                return Results.Json(dto, CamelCaseCaseSensitive);
            }
            catch (InvoiceValidationException ex)
            {
                lf.CreateLogger("Pos.Fiscalization").LogWarning(
                    "Invoice request failed validation: {Errors}",
                    string.Join(", ", ex.Errors.Select(e => $"{e.Field}:{e.Code}")));
                // Validation failures found during signing return the same per-field 400 shape as
                // parse errors.
                return Validation(ex.Errors);
            }
            catch (DaltedorNotProvisionedException pe)
            {
                // A not-provisioned device is reported as "2400" with the exception logged at
                // Debug.
                return GscError(lf.CreateLogger("Pos.Fiscalization"), "2400", pe);
            }
            catch (CardSafetyException ce)
            {
                // "2210" (SE Locked) also wakes the audit trigger, so an audit can unlock the
                // card; the refusal is returned in either case.
                if (ce.PosCode == 2210) auditTrigger.Kick();
                return GscError(lf.CreateLogger("Pos.Fiscalization"), (ce.PosCode ?? 1999).ToString().PadLeft(4, '0'), ce);
            }
            catch (SignRecoveryPendingException re)
            {
                // The card may already have been charged: the POS must retry with the SAME requestId.
                return GscError(lf.CreateLogger("Pos.Fiscalization"), "1999", re);
            }
            catch (SecureElementException sex)
            {
                if (sex.PosCode == 2210) auditTrigger.Kick();
                return GscError(lf.CreateLogger("Pos.Fiscalization"), (sex.PosCode ?? 1999).ToString().PadLeft(4, '0'), sex);
            }
            catch (Exception e)
            {
                // Exceptions from the PC/SC layer anywhere in the inner-exception chain map to
                // "1300" or "2220"; anything else is "1999".
                return GscError(lf.CreateLogger("Pos.Fiscalization"), SecureElementStatusFromException(e) ?? "1999", e);
            }
            finally
            {
                // The PIN characters are zeroed after every outcome inside the try.
                Array.Clear(pin!);
            }
        })
            .WithName("CreateInvoice");

        // Recovery - re-read the outcome of a prior sign call by its requestId.
        v3.MapGet("/invoices/{requestId}", (string requestId, IInvoiceRecoveryStore recovery) =>
        {
            // An unknown requestId returns 200 with the JSON literal null, not 404.
            InvoiceResultDto? dto = recovery.Get(requestId);
            if (dto is null)
            {
                return Results.Content("null", "application/json");
            }
            return Results.Json(dto, DaltedorApiHost.CamelCaseCaseSensitive);
        })
            .WithName("GetSignedInvoice");

        // from and to are required query values; uid is optional and passed through as given. The
        // same shape holds for the report routes below.
        v3.MapGet("/reports/daily", (IReportService reports, DateTime from, DateTime to, string? uid)
            => Results.Ok(reports.GetDailyReport(from, to, uid)))
            .WithName("GetDailyReport")
            .ExcludeFromDescription();

        v3.MapGet("/reports/payment-types", (IReportService reports, DateTime from, DateTime to, string? uid)
            => Results.Ok(reports.GetPaymentTypes(from, to, uid)))
            .WithName("GetPaymentTypes")
            .ExcludeFromDescription();

        v3.MapGet("/reports/tax-amounts", (IReportService reports, DateTime from, DateTime to, string? uid)
            => Results.Ok(reports.GetTaxAmounts(from, to, uid)))
            .WithName("GetTaxAmounts")
            .ExcludeFromDescription();

        v3.MapGet("/reports/list-of-items", (IReportService reports, DateTime from, DateTime to, string? uid)
            => Results.Ok(reports.GetListOfItems(from, to, uid)))
            .WithName("GetListOfItems")
            .ExcludeFromDescription();

        v3.MapGet("/reports/detailed", (IReportService reports, DateTime from, DateTime to, string? uid)
            => Results.Ok(reports.GetDetailedReport(from, to, uid)))
            .WithName("GetDetailedReport")
            .ExcludeFromDescription();

        v3.MapGet("/reports/detailed/excel", (IReportService reports, DateTime from, DateTime to, string? uid) =>
        {
            DetailedReportResponse report = reports.GetDetailedReport(from, to, uid);
            // The Excel export is built from the same detailed report as /reports/detailed. The
            // file name embeds from and to formatted as yyyyMMdd.
            byte[] xlsx = ReportExcelExporter.ToXlsx(report);
            string fileName = $"daltedor-report-{from:yyyyMMdd}-{to:yyyyMMdd}.xlsx";
            return Results.File(xlsx,
                contentType: "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet",
                fileDownloadName: fileName);
        })
            .WithName("GetDetailedReportExcel")
            .ExcludeFromDescription();

        // Per-invoice fiscal detail for a selected invoice number.
        v3.MapGet("/invoices/detail", (IInvoiceRecordStore invoices, string number) =>
        {
            // An unknown invoice number returns 404 with the number in the error message.
            ReportInvoice? inv = invoices.GetByNumber(number);
            return inv is null
                ? Results.NotFound(new { error = $"Invoice '{number}' not found." })
                : Results.Ok(inv);
        })
            .WithName("GetInvoiceDetail")
            .ExcludeFromDescription();

        // Journal PDF of a signed invoice. `format=a4` re-renders an A4 receipt from the stored
        // journal model; otherwise the stored 80 mm PDF is served.
        v3.MapGet("/invoices/journal-pdf", (IInvoiceRecordStore invoices, string number, string? format) =>
        {
            ReportInvoice? inv = invoices.GetByNumber(number);
            if (inv == null) return Results.NotFound(new { error = $"Invoice '{number}' not found." });
            // A4 is chosen only when format equals "a4", ignoring case; any other or missing
            // format serves the stored 80 mm PDF.
            if (string.Equals(format, "a4", StringComparison.OrdinalIgnoreCase))
            {
                if (string.IsNullOrEmpty(inv.JournalModelJson))
                    return Results.NotFound(new { error = $"Invoice '{number}' has no journal model for an A4 receipt." });
                // The A4 PDF is rendered from the stored model JSON on every request. A missing
                // model and one that deserializes to null both return 404.
                JournalModel? model = System.Text.Json.JsonSerializer.Deserialize<JournalModel>(inv.JournalModelJson);
                if (model is null) return Results.NotFound(new { error = $"Invoice '{number}' journal model could not be read." });
                byte[] a4 = JournalA4Renderer.Render(model, inv.JournalQr);
                return Results.File(a4, "application/pdf", $"{number}-A4.pdf");
            }
            // An empty stored 80 mm PDF counts as absent and returns 404.
            return inv.JournalPdf.Length > 0 ? Results.File(inv.JournalPdf, "application/pdf", $"{number}.pdf")
                                             : Results.NotFound(new { error = $"Invoice '{number}' has no rendered 80 mm receipt." });
        })
            .WithName("GetInvoiceJournalPdf")
            .ExcludeFromDescription();

        // Invoices this DALTEDOR signed - the last 30 days by default, or the window given by ?from=&to=.
        v3.MapGet("/invoices", (IInvoiceRecordStore invoices, DateTime? from, DateTime? to, string? uid) =>
        {
            // The default window runs from midnight UTC 30 days ago to one day past the current
            // UTC time. Either end can be given on its own.
            DateTime fromUtc = from ?? DateTime.UtcNow.Date.AddDays(-30);
            DateTime toUtc = to ?? DateTime.UtcNow.AddDays(1);
            // Results are sorted newest first and trimmed to summary fields; itemCount is the
            // number of items on each invoice.
            var history = invoices.Query(fromUtc, toUtc, uid)
                .OrderByDescending(i => i.DateAndTime)
                .Select(i => new
                {
                    dateAndTime = i.DateAndTime,
                    invoiceNumber = i.InvoiceNumber,
                    uid = i.Uid,
                    type = i.Type.ToString(),
                    transaction = i.Transaction.ToString(),
                    amount = i.Amount,
                    referenceDocumentNumber = i.ReferenceDocumentNumber,
                    source = i.Source,
                    itemCount = i.Items.Count,
                });
            return Results.Ok(history);
        })
            .WithName("GetInvoiceHistory")
            .ExcludeFromDescription();

        // Without a uid query value, reconciliation is skipped, queuedPackages is 0 and
        // localArpPending is false.
        v3.MapGet("/audit/status", (IAuditQueue queue, AuditCadence cadence, ILocalAuditBoundaryStore localBoundary, string? uid) =>
        {
            // A status probe must also notice a card-side audit.
            if (!string.IsNullOrEmpty(uid)) cadence.ReconcileCard(uid);
            int queuedCount = string.IsNullOrEmpty(uid) ? 0 : queue.Count(uid);
            return Results.Ok(new
            {
                queuedPackages = queuedCount,
                awaitingProof = cadence.AwaitingProof,
                lastAuditStartUtc = cadence.LastStartUtc == DateTime.MinValue ? (DateTime?)null : cadence.LastStartUtc,
                nextStartAllowedUtc = cadence.LastStartUtc == DateTime.MinValue
                    ? (DateTime?)null
                    : cadence.LastStartUtc + (cadence.AwaitingProof ? AuditCadence.StuckAwaitingProofTimeout : AuditCadence.MinBetweenStarts),
                localArpPending = !string.IsNullOrEmpty(uid) && localBoundary.Get(uid) != null,
            });
        })
            .WithName("GetAuditStatus")
            .ExcludeFromDescription();

        // Without a uid the list is empty. count defaults to 10 and is passed to the store as
        // given.
        v3.MapGet("/audit/history", (IAuditEventLogStore eventLog, string? uid, int? count) =>
        {
            IEnumerable<AuditEvent> recent = string.IsNullOrEmpty(uid)
                ? Array.Empty<AuditEvent>()
                : eventLog.GetRecent(uid, count ?? 10);
            var events = recent.Select(e => new { timestampUtc = e.TimestampUtc, kind = e.Kind.ToString(), message = e.Message });
            return Results.Ok(events);
        })
            .WithName("GetAuditHistory")
            .ExcludeFromDescription();

        // Clear the cadence guard so the next audit run issues a fresh Audit Start.
        v3.MapPost("/audit/cadence/reset", (AuditCadence cadence) =>
        {
            // The flag and UID are captured before Reset, so the response reports what was cleared
            // rather than the state after it.
            bool wasArmed = cadence.AwaitingProof;
            string uid = cadence.AwaitingProofUid;
            cadence.Reset();
            return Results.Ok(new
            {
                cleared = wasArmed,
                uid,
                hint = wasArmed
                    ? "Cadence cleared; the next audit run will issue a fresh Audit Start."
                    : "No POA was pending — nothing to clear.",
            });
        })
            .WithName("ResetAuditCadence")
            .ExcludeFromDescription();

        // --- Legacy V2 routes -----------------------------------------------------------------
        Func<ISmartCardService, ISecureElementService, string?, IResult> attentionV2 = (cards, se, reader) =>
        {
            // The same delegate serves both legacy attention paths, with the same probe and codes
            // as the v3 attention route.
            string gsc;
            try
            {
                using var _ = se.OpenSession(reader);
                gsc = "0000";
            }
            catch
            {
                gsc = "1300";
            }
            return Results.Json(new { available = true, readers = cards.ListReaders(), ATT_GSC = gsc },
                new JsonSerializerOptions { PropertyNamingPolicy = null });
        };

        // Each legacy operation is mapped under two paths with distinct endpoint names; both stay
        // in the legacy-v2 document because they start with /api/ and have no /v3/.
        app.MapGet("/api/attention", attentionV2)
            .WithName("AttentionV2");

        app.MapGet("/api/Status/Attention", attentionV2)
            .WithName("AttentionV2Spec");

        // StatusResponse is the method group defined below; its parameters are bound per request
        // just like the lambdas above.
        app.MapGet("/api/status", StatusResponse)
             .WithName("StatusV2");

        app.MapGet("/api/Status/GetStatus", StatusResponse)
             .WithName("StatusV2Spec");

        // PIN authentication (cashier login). Validates the PIN against the SE and caches it
        // so subsequent sign calls need no inline PIN.
        app.MapPost("/api/pin", PosVerifyPinV2)
            .WithName("VerifyPinV2");

        // The PIN alias shares PosVerifyPinV2, so both paths fill the same PIN cache that the
        // legacy and v3 signing routes read.
        app.MapPost("/api/Status/VerifyPin", PosVerifyPinV2)
            .WithName("VerifyPinV2Spec");

        // Legacy signing has no RequestId lock and records no RequestId for recovery.
        app.MapPost("/api/sign", PosSignInvoiceV2)
            .WithName("SignInvoiceV2");

        app.MapPost("/api/sign/SignInvoice", PosSignInvoiceV2)
            .WithName("SignInvoiceV2Alt");

        // Signed-invoice recovery by number (the V2 wire key is `invoiceNumber`).
        app.MapGet("/api/sign/{invoiceNumber}", (string invoiceNumber, IV2InvoiceRecoveryStore v2Recovery) =>
        {
            // V2 recovery looks up by invoice number, and, unlike the v3 recovery route, answers
            // 404 when nothing is found.
            FiscalizationResultV2? v2 = v2Recovery.Get(invoiceNumber);
            if (v2 is not null)
            {
                return Results.Json(v2, new JsonSerializerOptions { PropertyNamingPolicy = null });
            }
            return Results.NotFound(new { error = $"No signed invoice found with number '{invoiceNumber}'." });
        })
            .WithName("GetSignedInvoiceV2");

        // The lambda is wrapped in parentheses so the same helper can be mapped under both legacy
        // paths.
        app.MapGet("/api/environment-parameters",
            ((ISecureElementService se, IConfigurationStore configStore, ILoggerFactory lf, string? reader) =>
                V2TaxAuthorityParamsResponse(se, configStore, lf, reader)))
             .WithName("GetTaxAuthorityParamsV2");

        app.MapGet("/api/Status/GetTaxAuthorityParams",
            ((ISecureElementService se, IConfigurationStore configStore, ILoggerFactory lf, string? reader) =>
                V2TaxAuthorityParamsResponse(se, configStore, lf, reader)))
            .WithName("GetTaxAuthorityParamsV2Spec");
    }

    /// <summary>JSON casing for the v3 responses (camelCase).</summary>
    private static readonly JsonSerializerOptions CamelCaseCaseSensitive =
        new() { PropertyNamingPolicy = JsonNamingPolicy.CamelCase };

    /// <summary>Descriptions of the general status codes returned to the POS.</summary>
    private static readonly Dictionary<string, string> GscDescriptions = new()
    {
        ["0000"] = "All OK",
        ["0100"] = "Pin OK",
        ["0210"] = "Internet Available",
        ["0220"] = "Internet Unavailable",
        ["1100"] = "Storage 90% Full",
        ["1300"] = "Smart Card is not present",
        ["1400"] = "Audit Required",
        ["1500"] = "Pin Code Required",
        ["1999"] = "Undefined Warning",
        ["2100"] = "Pin Not OK",
        ["2110"] = "Card Locked",
        ["2210"] = "SE Locked",
        ["2220"] = "SE Communication Failed",
        ["2230"] = "SE Protocol Mismatch",
        ["2310"] = "Invalid tax labels",
        ["2400"] = "Not configured",
        ["2800"] = "Field Required",
        ["2801"] = "Field Value Too Long",
        ["2802"] = "Field Value Too Short",
        ["2803"] = "Invalid Field Length",
        ["2804"] = "Field Out Of Range",
        ["2805"] = "Invalid Field Value",
        ["2806"] = "Invalid Data Format",
        ["2807"] = "List Too Short",
        ["2808"] = "List Too Long",
        ["2809"] = "Secure Element Expired",
    };

    // --- Endpoint helpers ------------------------------------------------------------

    /// <summary>
    /// Answers a PIN call with its status code: as plain text, or as JSON when the client accepts JSON.
    /// </summary>
    private static IResult GscError(HttpRequest req, string code)
    {
        if (!req.Headers.Accept.Any(a => a is not null && a.Contains("application/json", StringComparison.OrdinalIgnoreCase)))
        {
            return Results.Text(code);
        }

        // The JSON answer is a single VPIN_GSC property, name kept as written.
        return Results.Json(new { VPIN_GSC = code }, new JsonSerializerOptions { PropertyNamingPolicy = null });
    }

    /// <summary>Text shown in the Windows-administrator approval prompt after repeated wrong PINs.</summary>
    private static string PinBlockMessage(string uid, IPinLockoutStore pinLockout)
    {
        // The failure count is read again when the message is built, so it shows the store's
        // current value.
        int failures = pinLockout.GetFailureCount(uid);
        return $"Card {uid} has had {failures} consecutive wrong PIN attempts.\n\n"
             + "A Windows administrator must approve before the next attempt is allowed. The Secure Element locks permanently after 5 total wrong attempts — approve only if you're sure the operator has the correct PIN.";
    }

    /// <summary>
    /// The Windows-administrator approval prompt. Where it can't be shown (no user32, no desktop
    /// session) nobody can approve, so the attempt counts as declined.
    /// </summary>
    private static async Task<bool> AdministratorApprovesAsync(string reason, CancellationToken ct)
    {
        try
        {
            // Cancellation propagates to the caller; every other exception counts as a decline, so
            // a prompt that cannot be shown never lets an attempt through.
            return await WindowsElevation.PromptAsync(reason, ct);
        }
        catch (Exception e) when (e is not OperationCanceledException)
        {
            return false;
        }
    }

    /// <summary>
    /// Every admin notice is addressed to the AdminAlertEmail configured under Notifications.
    /// </summary>
    private static Task NotifyAdminAsync(LicenseService licenseSvc, IOptions<DaltedorOptions> options, string eventType, string severity, string message, CancellationToken ct) =>
        licenseSvc.NotifyAdminAsync(eventType, severity, message, options.Value.Notifications.AdminAlertEmail, ct);

    /// <summary>Notifies the administrator when a wrong PIN has left the card with no tries.</summary>
    private static async Task NotifyIfCardNowLockedAsync(ISecureElementService se, string? reader, string uid, LicenseService licenseSvc, IOptions<DaltedorOptions> options, CancellationToken ct)
    {
        // Opens a fresh session only to read the remaining tries; any failure, including a missing
        // card, is swallowed.
        try
        {
            int triesLeft;
            using (var session = se.OpenSession(reader))
                triesLeft = session.GetPinTriesLeft();
            // Only exactly zero tries left sends the critical notice; any other count sends
            // nothing.
            if (triesLeft == 0)
            {
                await NotifyAdminAsync(licenseSvc, options, "pin.card_locked", "critical",
                    $"Card {uid}: PIN is now permanently blocked (0 tries remaining). The card can no longer verify a PIN.", ct);
            }
        }
        catch
        {
            // Best effort only.
        }
    }

    /// <summary>
    /// Runs <paramref name="op"/> on a card session and returns its result, or the card error.
    /// A missing card is logged once until a card is seen again.
    /// </summary>
    private static IResult RunOnCard<T>(ISecureElementService se, string? reader, ILoggerFactory lf, Func<ISecureElementSession, T> op)
    {
        // Every card route built on this helper shares the _seNoCardLogged flag. A successful
        // session open resets it, and a no-card failure sets it.
        try
        {
            using ISecureElementSession session = se.OpenSession(reader);
            // Exchange sets the flag to 0 and returns the old value, so "card detected again" is
            // logged once per recovery, only when a no-card warning came before it.
            if (Interlocked.Exchange(ref _seNoCardLogged, 0) == 1)
                lf.CreateLogger("Internal.Se").LogInformation("FRCS fiscal card detected again.");
            // op runs inside the try, so exceptions from the operation itself map the same way as
            // failures to open the session.
            return Results.Ok(op(session));
        }
        catch (SecureElementException sex) when (sex.PosCode != 2220)
        {
            lf.CreateLogger("Internal.Se").LogError("Card operation failed: {Explanation}", sex.Explain());
            return Results.Json(new { error = sex.Message, statusWord = $"0x{sex.StatusWord:X4}", posCode = sex.PosCode },
                statusCode: StatusCodes.Status400BadRequest);
        }
        catch (SecureElementException sex)
        {
            ILogger log = lf.CreateLogger("Internal.Se");
            // Only the caller that flips the flag from 0 to 1 logs a warning; later ones log at
            // Debug until a session opens again.
            if (Interlocked.Exchange(ref _seNoCardLogged, 1) == 0)
                log.LogWarning("No FRCS fiscal card in the reader: {Explanation} (Logged once; repeats are hidden until a card is seen.)", sex.Explain());
            else
                log.LogDebug("No FRCS fiscal card in the reader: {Explanation}", sex.Explain());
            return Results.Json(new { error = sex.Message, statusWord = $"0x{sex.StatusWord:X4}", posCode = sex.PosCode },
                statusCode: StatusCodes.Status400BadRequest);
        }
        catch (Exception e)
        {
            ILogger log = lf.CreateLogger("Internal.Se");
            // Non-card exceptions use the same flag, so a missing reader and an uncommunicative
            // card share one warning.
            if (Interlocked.Exchange(ref _seNoCardLogged, 1) == 0)
                log.LogWarning("No card reader or card found ({Reason}). What to do: plug in the card reader and insert the FRCS fiscal card. (Logged once; repeats are hidden until a card is seen.)", e.Message);
            else
                log.LogDebug("No card reader or card found ({Reason}).", e.Message);
            return Results.Json(new { error = e.Message }, statusCode: StatusCodes.Status503ServiceUnavailable);
        }
    }

    /// <summary>
    /// Picks the response language: the first Accept-Language entry if it is a known culture and
    /// supported, otherwise the first supported language ("en-US" when none are configured).
    /// </summary>
    private static string ResolveRespondingLanguage(string? acceptLanguageHeader, IReadOnlyCollection<string>? supportedLanguages = null)
    {
        // Only the first entry of the header is used, without its q value. For example,
        // "fr-FR;q=0.9,en;q=0.8" gives "fr-FR". An empty header leaves requested empty, so nothing
        // is validated.
        string? requested = acceptLanguageHeader?.Split(',').FirstOrDefault()?.Split(';')[0].Trim();
        string? valid = null;
        if (!string.IsNullOrEmpty(requested))
        {
            try
            {
                // The name counts as valid when GetCultureInfo does not throw
                // CultureNotFoundException; the returned culture itself is not kept.
                CultureInfo.GetCultureInfo(requested);
                valid = requested;
            }
            catch (CultureNotFoundException)
            {
            }
        }

        // With no supported list, the requested culture is used, or "en-US" when there is none.
        if (supportedLanguages is null || supportedLanguages.Count <= 0)
            return valid ?? "en-US";

        if (valid != null && supportedLanguages.Any(l => LanguagesMatch(l, valid)))
            return valid;

        // When the request does not match, the first supported entry is returned as stored,
        // without any culture check.
        return supportedLanguages.First();
    }

    /// <summary>
    /// Two names match when their culture names are equal or their two-letter ISO languages are
    /// equal. For example, "en-US" and "en-GB" both give "en" and match.
    /// </summary>
    private static bool LanguagesMatch(string a, string b)
    {
        try
        {
            CultureInfo first = CultureInfo.GetCultureInfo(a);
            CultureInfo second = CultureInfo.GetCultureInfo(b);
            return string.Equals(first.Name, second.Name, StringComparison.OrdinalIgnoreCase)
                || string.Equals(first.TwoLetterISOLanguageName, second.TwoLetterISOLanguageName, StringComparison.OrdinalIgnoreCase);
        }
        catch (CultureNotFoundException)
        {
            // When either name is not a known culture, the match falls back to a case-insensitive
            // string comparison.
            return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }
    }

    /// <summary>400 response listing the validation error codes per field.</summary>
    private static IResult Validation(IEnumerable<ValidationError> errors) =>
        Results.Json(new
        {
            message = "Bad Request",
            modelState = errors.GroupBy(e => e.Field).Select(g => new
            {
                property = g.Key,
                errors = g.Select(e => e.Code.ToCode()).ToArray(),
            }),
        }, statusCode: StatusCodes.Status400BadRequest);

    /// <summary>Maps a PC/SC failure anywhere in the exception chain to a card status code, or null.</summary>
    private static string? SecureElementStatusFromException(Exception ex)
    {
        // Walks the exception and its inner exceptions; the first whose type namespace starts with
        // "PCSC" decides the code.
        for (Exception? e = ex; e != null; e = e.InnerException)
        {
            Type type = e.GetType();
            if (type.Namespace?.StartsWith("PCSC", StringComparison.Ordinal) == true)
            {
                // Type names containing RemovedCard, NoSmartcard or ReaderUnavailable map to
                // "1300"; any other PC/SC exception maps to "2220". With no PC/SC exception in the
                // chain the result is null.
                return type.Name.Contains("RemovedCard") || type.Name.Contains("NoSmartcard") || type.Name.Contains("ReaderUnavailable")
                    ? "1300"
                    : "2220";
            }
        }
        return null;
    }

    /// <summary>What the operator should do about a refused request.</summary>
    private static string RefusalAdvice(string code) => code switch
    {
        "1300" => "insert the FRCS fiscal card in the reader.",
        "1500" => "enter the card PIN in PELTANIX ESDC or the POS.",
        "2100" => "the PIN was wrong; check it before trying again (the card blocks after too many tries).",
        "2110" => "the card is blocked; contact FRCS to unblock it or get a new one.",
        "2210" => "the card is full; keep it in the reader and the computer online until the audit unlocks it.",
        "2220" => "the card could not be read; re-insert it and check it is the FRCS card.",
        "2310" => "the POS sent a tax label this card does not have; check the POS tax setup or reload tax rates.",
        "2400" => "this device is not set up yet; enter the PIN while online so it can load tax rates and the verification URL.",
        _ when code.StartsWith("28", StringComparison.Ordinal) => "the POS sent an invalid invoice field; the POS supplier needs to fix the request.",
        _ => "if this keeps happening, press Get help in PELTANIX ESDC (Settings) or go to support.vendor.example.",
    };

    /// <summary>400 response for a sign request the license gate refused.</summary>
    private static IResult GscRefusal(string code)
    {
        // An unknown code is used as its own message. The kind comes from the first digit: '0'
        // gives Info, '1' gives Warning, anything else Error, so "2210" becomes "SE Locked" with
        // kind Error. Unlike GscError, nothing is logged.
        string message = GscDescriptions.TryGetValue(code, out string? description) ? description : code;
        string kind = code.Length > 0 && code[0] == '0' ? "Info" : code.Length > 0 && code[0] == '1' ? "Warning" : "Error";
        return Results.Json(new { message, modelState = new[] { new { property = kind, errors = new[] { code } } } },
            statusCode: StatusCodes.Status400BadRequest);
    }

    /// <summary>Logs a refused request with advice and answers 400 with its status code.</summary>
    private static IResult GscError(ILogger logger, string code, Exception? ex = null)
    {
        // Builds the same message and kind as GscRefusal, but also logs a warning with the
        // RefusalAdvice text. The exception goes only to the Debug log, never into the response.
        string message = GscDescriptions.TryGetValue(code, out string? description) ? description : code;
        string kind = code.Length > 0 && code[0] == '0' ? "Info" : code.Length > 0 && code[0] == '1' ? "Warning" : "Error";
        logger.LogWarning("Request refused, code {Code} ({Property}): {Message}. What to do: {Advice}", code, kind, message, RefusalAdvice(code));
        if (ex != null)
            logger.LogDebug(ex, "Detail for code {Code}.", code);
        // The response always has status 400, even for "0"-prefixed Info codes.
        return Results.Json(new { message, modelState = new[] { new { property = kind, errors = new[] { code } } } },
            statusCode: StatusCodes.Status400BadRequest);
    }

    /// <summary>
    /// Matching is case-insensitive and enums are read from their string names. A JsonException
    /// propagates to the caller, which turns it into a 400; a body of literal null returns null.
    /// </summary>
    private static Task<PosInvoiceRequest?> ReadPosRequestAsync(HttpRequest http) =>
        JsonSerializer.DeserializeAsync<PosInvoiceRequest>(http.Body, new JsonSerializerOptions
        {
            PropertyNameCaseInsensitive = true,
            Converters = { new JsonStringEnumConverter() },
        }).AsTask();

    // The inserted card's UID, whose tax rates signing uses; null when no card answers.
    private static string? CardUid(ISecureElementService se, string? reader)
    {
        // Any failure, whether no card, no reader or an unparsable certificate, gives null instead
        // of throwing.
        try
        {
            using var session = se.OpenSession(reader);
            return TaxCoreCertificate.Parse(session.ExportCertificate()).Uid;
        }
        catch (Exception)
        {
            return null;
        }
    }

    /// <summary>
    /// Legacy route for clients that still ask for the saved TaxCore configuration of the inserted card.
    /// </summary>
    private static IResult V2TaxAuthorityParamsResponse(ISecureElementService se, IConfigurationStore configStore, ILoggerFactory lf, string? reader)
    {
        // Behaves like the v3 environment-parameters route: 503 without a card, "2400" when
        // nothing is saved. Only the log category and message differ.
        string uid;
        try
        {
            using var session = se.OpenSession(reader);
            uid = TaxCoreCertificate.Parse(session.ExportCertificate()).Uid;
        }
        catch (Exception e)
        {
            lf.CreateLogger("Pos.Config").LogWarning(e, "GetTaxAuthorityParamsV2: no card available to identify the device.");
            return Results.Json(new { error = "No card available to identify the device: " + e.Message },
                statusCode: StatusCodes.Status503ServiceUnavailable);
        }
        TaxCorePublicConfiguration? saved = configStore.Read(uid)?.TaxCorePublicConfiguration;
        return saved is not null ? Results.Ok(saved) : GscError(lf.CreateLogger("Pos.Fiscalization"), "2400");
    }

    /// <summary>
    /// Legacy PIN login, matching POST /api/v3/pin step by step: digits-only PIN, certificate
    /// probe, lockout approval, verify, cache, chain pre-fetch and provisioning. It does not log
    /// the status-word-specific wrong-PIN and blocked-card messages.
    /// </summary>
    private static async Task<IResult> PosVerifyPinV2(HttpRequest req, ISecureElementService se, ISePinCache pinCache, ITokenService tokens, IDaltedorApiClient api, ICommandProcessor commandProcessor, ITaxRateStore taxRates, TaxRateProvisioning taxProvisioning, ITaxCoreEndpoint endpoint, ICaChainResolver caChainResolver, IPinLockoutStore pinLockout, IDaltedorClock clock, ILoggerFactory lf, LicenseService licenseSvc, IOptions<DaltedorOptions> notifyOptions, string? reader, CancellationToken ct)
    {
        using var body = new StreamReader(req.Body);
        string raw = await body.ReadToEndAsync();
        // Non-digits are stripped exactly as in the v3 route, so " 12-34 " becomes "1234".
        string pin = new(raw.Where(char.IsDigit).ToArray());
        if (string.IsNullOrEmpty(pin))
        {
            pinCache.Clear();
            return GscError(req, "2100");
        }

        byte[] certDer;
        string uid;
        try
        {
            using var probe = se.OpenSession(reader);
            certDer = probe.ExportCertificate();
            TaxCoreCertificateInfo certInfo = TaxCoreCertificate.Parse(certDer);
            uid = certInfo.Uid;
            endpoint.SetFromCertificateUrl(certInfo.TaxCoreApiUrl);
        }
        catch (Exception e)
        {
            lf.CreateLogger("Pos.Pin").LogWarning(e, "VerifyPinV2: no card available to read the certificate.");
            pinCache.Clear();
            return GscError(req, "1300");
        }

        if (pinLockout.RequiresElevation(uid))
        {
            _ = NotifyAdminAsync(licenseSvc, notifyOptions, "pin.elevation_requested", "warning",
                $"Card {uid}: too many wrong PIN attempts ({pinLockout.GetFailureCount(uid)}). Windows-administrator approval requested.", ct);
            // The same approval gate as v3: a decline clears the cache and answers "2110" without
            // asking the card.
            if (!await AdministratorApprovesAsync(PinBlockMessage(uid, pinLockout), ct))
            {
                pinCache.Clear();
                _ = NotifyAdminAsync(licenseSvc, notifyOptions, "pin.elevation_declined", "warning", $"Card {uid}: administrator approval was declined or timed out — attempt blocked.", ct);
                return GscError(req, "2110");
            }
        }

        try
        {
            using (var session = se.OpenSession(reader))
                session.VerifyPin(pin.AsSpan());
            pinLockout.RecordSuccess(uid);
        }
        catch (SecureElementException sex)
        {
            pinCache.Clear();
            // Only code 2100 adds a lockout failure and checks whether the card now has zero
            // tries.
            if (sex.PosCode == 2100)
            {
                pinLockout.RecordFailure(uid);
                NotifyIfCardNowLockedAsync(se, reader, uid, licenseSvc, notifyOptions, ct); // card-side blocked (now 0 tries left)?
            }
            lf.CreateLogger("Pos.Pin").LogWarning(
                "PIN check failed for card {Uid}: {Explanation}", uid, sex.Explain());
            // A null PosCode falls back to "1300", zero-padded to four digits like the v3 route.
            return GscError(req, (sex.PosCode ?? 1300).ToString().PadLeft(4, '0'));
        }
        catch (Exception e)
        {
            lf.CreateLogger("Pos.Pin").LogError(e, "VerifyPinV2 failed unexpectedly for {Uid}.", uid);
            pinCache.Clear();
            return GscError(req, "1300");
        }

        // Caching here means POST /api/v3/invoices can also sign with a PIN entered through the
        // legacy route.
        pinCache.Set(pin, uid);

        // Certificate chain pre-fetch + token login + tax-rate provisioning - same flow as /v3/pin.
        try
        {
            using var leaf = System.Security.Cryptography.X509Certificates.X509CertificateLoader.LoadCertificate(certDer);
            await caChainResolver.ResolveAsync(leaf, ct);
        }
        catch (Exception e)
        {
            lf.CreateLogger("Provisioning").LogWarning(
                "PIN accepted, but FRCS security certificates could not be downloaded ({Reason}). Usually no internet; it is retried later.",
                e.GetBaseException().Message);
        }

        try
        {
            await tokens.AcquireTokenAsync(pin.ToCharArray(), uid, reader);
            // Provisioning runs under the same condition as v3: no active tax-rate group at
            // DALTEDOR time, or provisioning is due.
            if (taxRates.GetActiveTaxRateGroup(clock.DaltedorNow(), uid) is null || taxProvisioning.NeedsProvisioning(uid))
            {
                DaltedorCommand[] cloudCommands = await api.GetAsync<DaltedorCommand[]>("api/v3/daltedor/commands") ?? [];
                if (cloudCommands.Length > 0)
                {
                    IReadOnlyList<CommandStatusResult> processed;
                    using (var session = se.OpenSession(reader))
                        processed = commandProcessor.Process(cloudCommands, uid, session);
                    await CommandNotifier.NotifyAllProcessedAsync(api, processed, lf.CreateLogger("Commands"), default);
                }
                taxProvisioning.MarkProvisioned(uid);
            }
        }
        catch (Exception e)
        {
            lf.CreateLogger("Provisioning").LogWarning(
                "PIN accepted, but FRCS could not be reached to log in and load tax rates ({Reason}). What to do: check the internet connection; signing works offline with the tax rates already loaded.",
                e.GetBaseException().Message);
        }

        // Answers "0100" as plain text, or as VPIN_GSC JSON when the client accepts JSON.
        return GscError(req, "0100");
    }

    /// <summary>
    /// Returns true when the cached PIN belongs to a different card than the one in the reader,
    /// or when the card could not be read and no reader holds a card any more.
    /// </summary>
    private static bool ShouldClearPinCache(ISePinCache pinCache, string? cardUid, bool cardReadFailed, ISmartCardService cards)
    {
        // With no cached PIN there is nothing to clear, whatever the state of the card.
        if (pinCache.Uid is null) return false;
        // After a successful read, the cache is cleared only when the UIDs differ ignoring case;
        // "ABC" against "abc" keeps the PIN.
        if (!cardReadFailed) return !string.Equals(pinCache.Uid, cardUid, StringComparison.OrdinalIgnoreCase);

        // The card read failed: ask the hardware which readers hold a card at all; if none do,
        // the card is gone and the cache goes with it.
        // A reader that cannot even be enumerated proves nothing - never clear on that.
        try
        {
            // A failed read clears the cache only when no listed reader reports a card, and an
            // empty reader list also counts as no card. The cache survives when some reader still
            // holds a card.
            return !cards.ListReaders().Any(cards.IsCardPresent);
        }
        catch
        {
            // An enumeration failure keeps the cache.
            return false;
        }
    }

    /// <summary>
    /// V2 /api/status: device identity, card state and whether a PIN is needed.
    /// </summary>
    private static IResult StatusResponse(ISecureElementService se, ISmartCardService cards, ISePinCache pinCache, IDaltedorClock clock, IOptions<DaltedorOptions> options, ITaxCoreEndpoint endpoint, IInvoiceRecordStore invoices, string? reader)
    {
        // The same card probe as v3 status, but the response carries no tax rates, TaxCore URL,
        // languages or UID.
        DeviceIdentity dev = options.Value.Device;
        DateTime dt = clock.DaltedorNow();

        var gsc = new List<string>();
        string uid = string.Empty;
        string seVersion = string.Empty;
        bool isAuditRequired = false, cardUnavailable = false;

        try
        {
            using var session = se.OpenSession(reader);
            TaxCoreCertificateInfo cert = TaxCoreCertificate.Parse(session.ExportCertificate());
            uid = cert.Uid;
            endpoint.SetFromCertificateUrl(cert.TaxCoreApiUrl);
            seVersion = session.Version.ToString();
            AmountStatus amounts = session.GetAmountStatus();

            // Audit: SALE+REFUND at/over the limit.
            if (amounts.Limit > 0 && amounts.SaleRefund >= amounts.Limit)
            {
                isAuditRequired = true;
                gsc.Add("1400");
            }
        }
        catch
        {
            gsc.Add("1300");
            cardUnavailable = true;
        }

        // A cached PIN is only worth something on the card it was typed for.
        if (ShouldClearPinCache(pinCache, uid, cardUnavailable, cards))
            pinCache.Clear();

        // Evaluated after the stale-cache check above, so a pulled or swapped card reports that a
        // PIN is required.
        bool isPinRequired = !pinCache.TryGet(out _);

        // The PascalCase names of the legacy DTO are kept because the naming policy is null.
        return Results.Json(new LegacyStatusResponseDto
        {
            IsPinRequired = isPinRequired,
            AuditRequired = isAuditRequired,
            DT = dt,
            LastInvoiceNumber = invoices.GetLastInvoiceNumber(uid),
            ProtocolVersion = dev.ProtocolVersion,
            SecureElementVersion = seVersion,
            HardwareVersion = dev.HardwareVersion,
            SoftwareVersion = dev.SoftwareVersion,
            DeviceSerialNumber = dev.DeviceSerialNumber,
            Make = dev.Make,
            Model = dev.Model,
            GSC = gsc,
        }, new JsonSerializerOptions { PropertyNamingPolicy = null });
    }

    /// <summary>V2 sign: signs with the PIN cached by an earlier /api/pin call.</summary>
    private static async Task<IResult> PosSignInvoiceV2(InvoiceFiscalizationRequestStringV2 request, HttpRequest http, IPosInvoiceService pos, ISecureElementService se, ISePinCache pinCache, IConfigurationStore configStore, LicenseGate gate, AuditTrigger auditTrigger, ILoggerFactory lf, string? reader)
    {
        // Parse errors are reported only by field name, each mapped to InvalidFieldValue, before
        // the PIN cache is consulted.
        PosInvoiceRequest typedRequest = V2InvoiceRequestParser.Parse(request, out var v2ParseErrors);
        if (v2ParseErrors.Count > 0)
        {
            lf.CreateLogger("Pos.Fiscalization").LogWarning(
                "Invoice request (V2) rejected at parse: {Fields}",
                string.Join(", ", v2ParseErrors.Select(e => e.Field)));
            return Validation(v2ParseErrors.Select(e =>
                new ValidationError(e.Field, ValidationCode.InvalidFieldValue)));
        }

        // Parse errors are reported before the PIN-cache check.
        if (!pinCache.TryGet(out char[]? pin))
        {
            // No cached PIN is refused with "1500" and logged; the finally below is not entered.
            return GscError(lf.CreateLogger("Pos.Fiscalization"), "1500");
        }

        try
        {
            TaxCoreCertificateInfo cert;
            using (var session = se.OpenSession(reader))
            {
                cert = TaxCoreCertificate.Parse(session.ExportCertificate());
            }

            // If the cashier authenticated a different card via POST /api/pin before this
            // sign, the cached PIN is for that card - don't use it.
            string? pinCardUid = pinCache.Uid;
            // A PIN cached for a different card is cleared and refused, exactly as in the v3
            // signing route.
            if (pinCardUid != null && !string.Equals(pinCardUid, cert.Uid, StringComparison.OrdinalIgnoreCase))
            {
                pinCache.Clear();
                return GscError(lf.CreateLogger("Pos.Fiscalization"), "1500");
            }

            // Refuse to sign if the device isn't ready.
            var decision = await gate.CheckAsync(cert, typedRequest!.InvoiceType.GetValueOrDefault(), typedRequest!.TransactionType.GetValueOrDefault(), default);
            // Refusals from the license gate use GscRefusal and default to "2210" when no code is
            // given.
            if (!decision.Allowed)
                return GscRefusal(decision.Code ?? "2210");

            // The DALTEDOR picks the verification URL from the card's saved configuration.
            string? verificationUrl = configStore.Read(cert.Uid)?.VerificationURL;
            // Without a saved VerificationURL the device was never configured; only a sandbox card
            // may fall back to the sandbox default.
            if (string.IsNullOrEmpty(verificationUrl) && (cert.TaxCoreApiUrl?.Contains("sandbox", StringComparison.OrdinalIgnoreCase) != true))
                return GscError(lf.CreateLogger("Pos.Fiscalization"), "2400");

            // Only a sandbox card reaches this fallback without a saved verification URL.
            string effectiveVerificationUrl = verificationUrl ?? "https://sandbox.vms.frcs.org.fj/v/?vl=";
            IReadOnlyList<string>? supportedLanguages = configStore.Read(cert.Uid)?.TaxCorePublicConfiguration?.SupportedLanguages;
            string respondingLanguage = ResolveRespondingLanguage(http.Headers.AcceptLanguage.ToString(), supportedLanguages);
            // originalRequestId is null, so a legacy sign leaves nothing for the v3 requestId
            // recovery lookup.
            var result = pos.CreateInvoice(typedRequest!, pin!, cert, effectiveVerificationUrl, reader, respondingLanguage, "", originalRequestId: null);
            // Returns the raw V2 result with names as written, not the camelCase v3 DTO.
            return Results.Json(result.V2Result, new JsonSerializerOptions { PropertyNamingPolicy = null });
        }
        catch (InvoiceValidationException ex)
        {
            lf.CreateLogger("Pos.Fiscalization").LogWarning(
                "Invoice request (V2) failed validation: {Errors}",
                string.Join(", ", ex.Errors.Select(e => $"{e.Field}:{e.Code}")));
            return Validation(ex.Errors);
        }
        catch (DaltedorNotProvisionedException pe)
        {
            return GscError(lf.CreateLogger("Pos.Fiscalization"), "2400", pe);
        }
        catch (CardSafetyException ce)
        {
            // "2210" wakes the audit trigger here too, matching the v3 route.
            if (ce.PosCode == 2210) auditTrigger.Kick();
            return GscError(lf.CreateLogger("Pos.Fiscalization"), (ce.PosCode ?? 1999).ToString().PadLeft(4, '0'), ce);
        }
        catch (SignRecoveryPendingException re)
        {
            // The card may already have been charged: the POS must retry with the SAME requestId.
            return GscError(lf.CreateLogger("Pos.Fiscalization"), "1999", re);
        }
        catch (SecureElementException sex)
        {
            if (sex.PosCode == 2210) auditTrigger.Kick();
            return GscError(lf.CreateLogger("Pos.Fiscalization"), (sex.PosCode ?? 1999).ToString().PadLeft(4, '0'), sex);
        }
        catch (Exception e)
        {
            // Non-card exceptions are classified through the PC/SC chain walk, with "1999" when
            // nothing matches.
            return GscError(lf.CreateLogger("Pos.Fiscalization"), SecureElementStatusFromException(e) ?? "1999", e);
        }
        finally
        {
            // The cached PIN copy is zeroed after every outcome inside the try.
            if (pin is not null) Array.Clear(pin);
        }
    }
}
