/*
 * Rewrites each generated operation of the service's API description after Swashbuckle builds it.
 * Apply turns the HTTP method and relative path into a key such as "POST /api/v3/invoices" and
 * derives a section tag from the path alone. It marks non-v3 routes under /api/ as deprecated,
 * then looks the same key up in three static tables: summaries and descriptions, request-body
 * examples, and extra error responses. A route missing from a table keeps what generation produced
 * for that part. The tables are built once during static initialization and only read afterwards,
 * so the filter keeps no per-call state.
 */
using System.Text.Json.Nodes;
using Microsoft.OpenApi;
using Swashbuckle.AspNetCore.SwaggerGen;

namespace Daltedor.Api;

/// <summary>
/// Improves the Swagger docs after generation: friendlier PIN content type,
/// realistic invoice examples, and per-endpoint descriptions/errors for
/// integrators (mirrors the E-DALTEDOR Swagger sample).
/// </summary>
public sealed class DaltedorSwaggerFilter : IOperationFilter
{
    /// <summary>
    /// Called once per operation during document generation and changes the passed operation in
    /// place. The order of steps matters only for the request body, which must exist before
    /// examples can be attached to it.
    /// </summary>
    public void Apply(OpenApiOperation operation, Swashbuckle.AspNetCore.SwaggerGen.OperationFilterContext context)
    {
        // Normalises the path so every lookup key has exactly one leading slash and none trailing:
        // "api/v3/status/" becomes "/api/v3/status", and a null or empty path becomes "/". Route
        // placeholders stay as written, so table keys must use the same parameter names, e.g.
        // {requestId}.
        var route = "/" + (context.ApiDescription.RelativePath ?? string.Empty).Trim('/');
        // A missing method is treated as GET. All three tables compare keys case-insensitively, so
        // a key such as "post /API/SIGN" would still match "POST /api/sign".
        var key = (context.ApiDescription.HttpMethod ?? "GET").ToUpperInvariant() + " " + route;

        // Group endpoints into clear Swagger sections.
        operation.Tags = new HashSet<OpenApiTagReference> { new(TagFor(route)) };

        // Legacy V2 routes (/api/… without /v3/) are superseded by the /api/v3/… routes;
        // they are marked deprecated but stay callable.
        if (route.StartsWith("/api/") && !route.Contains("/v3/"))
        {
            // Every v3 route contains "/v3/" and is left alone: "/api/sign" is flagged, while
            // "/api/v3/invoices" is not.
            operation.Deprecated = true;
        }

        // Only summary and description are replaced; a route with no entry keeps whatever text
        // generation produced, possibly none.
        if (Docs.TryGetValue(key, out var doc))
        {
            operation.Summary = doc.Summary;
            operation.Description = doc.Description;
        }

        // The ??= below adds a text/plain string body only when generation produced no request
        // body at all; an operation that already has one keeps its media types and just receives
        // the examples. Routes missing from the table get neither.
        if (Examples.TryGetValue(key, out var examples))
        {
            // The /pin endpoint binds the PIN as a JSON string — document it as plain text.
            operation.RequestBody ??= new OpenApiRequestBody
            {
                Required = true,
                Content = new Dictionary<string, OpenApiMediaType>
                {
                    ["text/plain"] = new OpenApiMediaType { Schema = new OpenApiSchema { Type = JsonSchemaType.String } }
                }
            };

            // Every media type of the body gets the same named examples, and a body whose Content
            // is null gets none. The assignment replaces any examples already present rather than
            // merging with them.
            foreach (var media in operation.RequestBody.Content?.Values ?? [])
            {
                // Each table entry becomes a fresh OpenApiExample under the same name, such as
                // "Normal sale" or "Refund", which is the label readers choose between.
                media.Examples = examples.ToDictionary(e => e.Key, e => (IOpenApiExample)new OpenApiExample
                {
                    Summary = e.Value.Summary,
                    Value = e.Value.Value
                });
            }
        }

        // Codes are written by string key, so an entry replaces any response already generated for
        // that status code, including any schema it carried. Other generated codes such as 200 are
        // kept.
        if (ErrorResponses.TryGetValue(key, out var errors))
        {
            // Responses may be null on an operation generated without any, so it is created before
            // indexing into it.
            operation.Responses ??= new OpenApiResponses();
            foreach (var e in errors)
            {
                // Code 503 becomes the key "503"; within one route's array, a later entry with the
                // same code would overwrite an earlier one.
                operation.Responses[e.Code.ToString()] = new OpenApiResponse { Description = e.Description };
            }
        }
    }

    /// <summary>
    /// Picks one section per route by testing substrings in a fixed order and returning the first
    /// hit, so the order settles overlaps: "/api/v3/audit/status" lands in Audit rather than
    /// Status, and "/api/v3/se/verify-pin" lands in Secure Element rather than Session. The checks
    /// are ordinal and case-sensitive and match anywhere in the path, and a route matching nothing
    /// falls back to the catch-all tag.
    /// </summary>
    internal static string TagFor(string route)
    {
        // Checked first, so every invoice route is tagged Invoices, even
        // "/api/v3/invoices/signing-bytes", which also contains "/sign".
        if (route.Contains("/invoices")) return "Invoices";
        if (route.Contains("/audit")) return "Audit";
        if (route.Contains("/reports")) return "Reports";
        // Needs "se" as a whole segment followed by more path, so a bare "/se" path would not
        // match here.
        if (route.Contains("/se/")) return "Secure Element";
        if (route.Contains("/sign")) return "Sign";
        // Uses EndsWith rather than Contains, so only a path ending in "/pin" qualifies:
        // "/api/pin" and "/api/v3/pin" do, but "/api/v3/se/pin-tries" does not.
        if (route.EndsWith("/pin")) return "Session";
        // "/environment" also matches "/api/v3/environment-parameters", and "/tax-rates" covers
        // "/api/v3/tax-rates/resync", so both land here.
        if (route.Contains("/status") || route.Contains("/attention") || route.Contains("/initialize") || route.Contains("/environment") || route.Contains("/tax-rates") || route.Contains("/encryption-certificate")) return "Status";
        return "E-DALTEDOR";
    }

    /// <summary>
    /// Keys must equal what Apply builds, ignoring case only; a key that differs in any other way,
    /// such as a renamed route parameter, is silently unused and that operation keeps its generated
    /// text. Index initializers use the setter, so a duplicated key would quietly keep the last
    /// value instead of throwing.
    /// </summary>
    private static readonly Dictionary<string, Doc> Docs = new(StringComparer.OrdinalIgnoreCase)
    {
        ["GET /api/v3/attention"] = new("Availability check", "Confirms the DALTEDOR service is up and lists the connected card readers."),
        ["GET /api/v3/status"] = new("Get status", "The E-DALTEDOR status document — PIN state (isPinRequired), auditRequired, DALTEDOR date/time, device identity and the active tax rates. No PIN needed."),
        ["GET /api/v3/tax-rates"] = new("Get tax rates", "The currently active tax-rate group plus full history, straight from the local store — the same data /status embeds, exposed on its own for a POS that just wants rates. No card/PIN needed."),
        ["GET /api/v3/encryption-certificate"] = new("Get TaxCore encryption certificate", "The TaxCore public key (PEM, SubjectPublicKeyInfo) used to encrypt audit packages, read from the Secure Element. No PIN needed, but requires a card in the reader."),
        ["POST /api/v3/pin"] = new("Verify PIN (start session)", "Verifies the operator PIN on the Secure Element and caches it in memory for the session. The body is the PIN as PLAIN TEXT (digits). Returns a 4-digit text code: 0100 verified, 2100 wrong, 2110 blocked / last attempt guarded, 1300 no card."),
        ["POST /api/v3/invoices"] = new("Sign invoice", "Signs a sale on the Secure Element and returns the fiscal result (invoiceNumber, verificationUrl, verificationQRCode, journal, signature, taxItems, counters). Requires a PIN verified via POST /api/v3/pin. Send a unique RequestId header per sale (max 32 characters; it is echoed back in the response). Every request signs a new invoice, including one that repeats an earlier RequestId; if the response to a sale was lost, call GET /api/v3/invoices/{requestId} before resubmitting (TaxCore POS–DALTEDOR protocol, Get Last Signed Invoice)."),
        ["POST /api/v3/invoices/validate"] = new("Validate invoice", "Runs the same field + tax-group validation as signing but WITHOUT touching the card. 200 {valid:true} or 400 with a modelState field-error list."),
        ["GET /api/v3/invoices"] = new("Invoice history", "Fiscalised invoice records for a period (defaults to the last 30 days). Optional uid."),
        ["GET /api/v3/audit/status"] = new("Audit status", "Queue depth + cadence: queuedPackages, awaitingProof, lastAuditStartUtc."),
        ["POST /api/v3/audit/run"] = new("Run proof-of-audit", "Submit queued packages, Start Audit, apply the returned Proof-of-Audit, reset the SE amount. FRCS needs ~10 min to issue the POA after a Start."),
        ["POST /api/v3/audit/cadence/reset"] = new("Reset stuck audit cadence", "Admin fallback for a POA pending far longer than FRCS's normal ~10-min turnaround (this self-heals automatically after 60 min regardless — see GET /api/v3/audit/status's awaitingProof). Clears only local cadence bookkeeping, no card access; the next /audit/run issues a fresh Audit Start. No-op (cleared:false) if nothing was pending."),
        ["GET /api/v3/se/identity"] = new("Secure Element identity", "Seller identity + issuer from the certificate (UID, TIN, business, address, issuer/CA, validity). No PIN needed."),
        ["GET /api/v3/se/safety"] = new("Card safety snapshot", "Read-only: PIN tries left, blocked state, amount used/limit/remaining — check before any PIN op."),
        ["GET /api/v3/reports/detailed"] = new("Detailed report", "Combined fiscal report (summary + by type/transaction/tax/payments/items) for a period."),
        ["GET /api/v3/environment-parameters"] = new("Environment parameters", "The tax authority's environment configuration for the inserted card's device (organizationName, address, endpoints, environmentName, logo, ntpServer, supportedLanguages) — as received via the SetTaxCoreConfiguration command and cached locally. 400 NOT_INITIALIZED if the SE PIN hasn't been verified yet."),
        ["POST /api/v3/initialize"] = new("Initialize from card", "Reads the SE certificate, learns the TaxCore environment from it, fetches and persists the environment configuration, and syncs the trusted clock. No PIN needed — this only reads the certificate, it doesn't sign anything."),
        ["GET /api/v3/se/version"] = new("Secure Element applet version", "The SE applet's protocol version string. No PIN needed."),
        ["GET /api/v3/se/pin-tries"] = new("PIN tries left", "How many PIN attempts remain before the card locks. Check this before any PIN operation."),
        ["GET /api/v3/se/amount-status"] = new("Amount status", "Raw saleRefund/limit from the Secure Element — the numbers behind the amount-locked state on /status. No PIN needed."),
        ["POST /api/v3/se/verify-pin"] = new("Verify PIN (diagnostic, no session)", "Verifies a PIN directly on the Secure Element for testing — unlike POST /api/v3/pin, this does NOT cache the PIN for signing or provision tax rates. Body: { \"pin\": \"1234\" }."),
        ["POST /api/v3/invoices/signing-bytes"] = new("Build signing bytes (no card)", "Builds the exact bytes that would be sent to the Secure Element to sign, without touching a card — for debugging/verification against a reference implementation."),
        ["POST /api/v3/invoices/v2/validate"] = new("Validate invoice (Legacy V2 shape)", "Parses and validates a loosely-typed V2 request the same way POST /api/sign would, without touching the card. 200 {valid:true} or 400 with a modelState field-error list."),
        ["POST /api/v3/invoices/preview"] = new("Preview invoice totals (no card)", "Computes the exact tax breakdown + grand total the Secure Element would sign, without touching the card — for a POS to show a live running total as the cart changes. Tolerant of half-entered rows."),
        ["POST /api/v3/invoices/journal"] = new("Render a receipt PDF (no card)", "Renders a receipt (journal) to PDF from a journal model + optional verification QR, without touching the card. Returns the PDF file directly."),
        ["GET /api/v3/invoices/{requestId}"] = new("Get invoice by RequestId", "Get Last Signed Invoice (TaxCore POS–DALTEDOR protocol): returns the last invoice signed under this RequestId, in the same shape as the POST /api/v3/invoices response, or null if no invoice was signed with it. Use it when the POS did not receive the response to a sale, before resubmitting."),
        ["GET /api/v3/invoices/detail"] = new("Invoice detail", "The full stored record for one invoice by its invoice number — items, per-invoice tax breakdown and payments. 404 if not found."),
        ["GET /api/v3/invoices/journal-pdf"] = new("Invoice receipt PDF", "The rendered receipt PDF for a previously-signed, stored invoice, by invoice number — for reprinting from history. `format=a4` returns the A4 layout; anything else returns the 80 mm thermal receipt. 404 if the invoice or that receipt format isn't available."),
        ["GET /api/v3/reports/daily"] = new("Daily report", "Per-day sales totals for a period. Optional uid."),
        ["GET /api/v3/reports/payment-types"] = new("Payment-types report", "Totals broken down by payment type (cash, card, mobile money, …) for a period. Optional uid."),
        ["GET /api/v3/reports/tax-amounts"] = new("Tax-amounts report", "Totals broken down by tax category/rate for a period. Optional uid."),
        ["GET /api/v3/reports/list-of-items"] = new("List-of-items report", "Every line item sold in a period, flattened into one list. Optional uid."),
        ["GET /api/v3/reports/detailed/excel"] = new("Detailed report (Excel)", "The same data as GET /api/v3/reports/detailed, exported as a multi-sheet .xlsx workbook (summary + breakdowns). Returns the file directly."),
        ["POST /api/v3/audit/local/export"] = new("Export audit packages (offline)", "For sites without continuous internet: writes queued audit packages + the Start-Audit request to a removable-media folder, to upload manually via the TaxCore portal. Cadence-gated — won't start a second audit before a pending one ends."),
        ["POST /api/v3/audit/local/import"] = new("Import audit commands (offline)", "Reads the commands file (Proof-of-Audit and/or config) brought back from the TaxCore portal after an offline export, applies it, and writes a results file. 404 if the expected {uid}.commands file isn't at the given path."),
        ["POST /api/v3/tax-rates/resync"] = new("Resync tax rates", "Re-acquires a TaxCore token with the cached PIN and re-fetches + re-applies the environment's initialization commands (tax rates, verification URL, etc). Requires a PIN already verified via POST /api/v3/pin."),

        // ── Legacy V2 routes ──
        ["GET /api/attention"] = new("Availability check (Legacy V2)", "Identical to GET /api/v3/attention — confirms the DALTEDOR service is up and lists connected card readers."),
        ["GET /api/status"] = new("Status (Legacy V2)", "The full official legacy status document (IsPinRequired, AuditRequired, DT, ProtocolVersion, SecureElementVersion, DeviceSerialNumber, GSC, ...) in PascalCase, matching the pre-v3 Technical Instructions. Equivalent to GET /api/v3/status, which uses the newer camelCase shape and includes tax rates too."),
        ["POST /api/pin"] = new("Verify PIN (Legacy V2)", "Identical to POST /api/v3/pin — verifies the operator PIN on the Secure Element and caches it (shared cache) so a following POST /api/sign doesn't need it resent. Body: PIN as plain text digits. Returns the same 4-digit code: 0100 verified, 2100 wrong, 2110 blocked, 1300 no card."),
        ["GET /api/environment-parameters"] = new("Tax authority parameters (Legacy V2)", "Identical to GET /api/v3/environment-parameters — the tax authority's environment configuration (organizationName, address, endpoints, environmentName, logo, ntpServer, supportedLanguages)."),
        ["POST /api/sign"] = new("Sign invoice (Legacy V2)", "XPOS ESDC-compatible V2 sign. Single request-level paymentType; items/labels are JSON strings. Prefer /api/v3/invoices for new integrations."),
        ["POST /api/sign/SignInvoice"] = new("Sign invoice (Legacy V2, alternate route)", "Identical to POST /api/sign — an alternate path some legacy integrators call instead."),
        ["GET /api/sign/{invoiceNumber}"] = new("Get signed invoice (Legacy V2)", "Looks up a previously-signed invoice by its invoice number — the only identifier a V2 client has (V2 predates the v3 RequestId header). Returns the native abbreviated V2 result shape (same as POST /api/sign). 404 if never signed on this device.")
    };

    /// <summary>
    /// Summary becomes the one-line title of an operation and Description the longer text shown
    /// beneath it.
    /// </summary>
    private sealed record Doc(string Summary, string Description);

    /// <summary>
    /// Its numbers are quoted strings (quantity "2", unitPrice "5.00"), fitting the loosely typed
    /// legacy request. It carries one PaymentType for the whole sale instead of a payment list. The
    /// line totals add up: 2 × 5.00 = 10.00 and 1 × 13.00 = 13.00.
    /// </summary>
    private const string V2NormalSaleJson = "{\n  \"IT\": \"Normal\",\n  \"TT\": \"Sale\",\n  \"PaymentType\": \"Cash\",\n  \"Items\": [\n    { \"name\": \"Coffee\", \"quantity\": \"2\", \"unitPrice\": \"5.00\", \"labels\": [\"A\"], \"totalAmount\": \"10.00\" },\n    { \"name\": \"Sandwich\", \"quantity\": \"1\", \"unitPrice\": \"13.00\", \"labels\": [\"A\"], \"totalAmount\": \"13.00\" }\n  ]\n}";
    /// <summary>
    /// Internally consistent: 2 × 5.00 = 10.00 plus 1 × 13.00 = 13.00 gives 23.00, which equals the
    /// single cash payment.
    /// </summary>
    private const string NormalSaleJson = """
        {
          "invoiceType": "Normal",
          "transactionType": "Sale",
          "cashier": "Jack",
          "payment": [ { "amount": 23.00, "paymentType": "Cash" } ],
          "items": [
            { "name": "Coffee", "quantity": 2, "unitPrice": 5.00, "labels": ["A"], "totalAmount": 10.00 },
            { "name": "Sandwich", "quantity": 1, "unitPrice": 13.00, "labels": ["A"], "totalAmount": 13.00 }
          ]
        }
        """;

    /// <summary>
    /// A refund names its original document through referentDocumentNumber and referentDocumentDT;
    /// its one line, 1 × 10.00 = 10.00, matches the cash payment of 10.00.
    /// </summary>
    private const string RefundJson = """
        {
          "invoiceType": "Normal",
          "transactionType": "Refund",
          "referentDocumentNumber": "EKLBHT3Y-EKLBHT3Y-30",
          "referentDocumentDT": "2026-08-15T10:00:00",
          "payment": [ { "amount": 10.00, "paymentType": "Cash" } ],
          "items": [ { "name": "Coffee", "quantity": 1, "unitPrice": 10.00, "labels": ["A"], "totalAmount": 10.00 } ]
        }
        """;

    /// <summary>
    /// Shows that payment is a list: 15.00 by card plus 8.00 by mobile money equals the single line
    /// total of 1 × 23.00.
    /// </summary>
    private const string SplitPaymentJson = """
        {
          "invoiceType": "Normal",
          "transactionType": "Sale",
          "payment": [ { "amount": 15.00, "paymentType": "Card" }, { "amount": 8.00, "paymentType": "MobileMoney" } ],
          "items": [ { "name": "Lunch combo", "quantity": 1, "unitPrice": 23.00, "labels": ["A"], "totalAmount": 23.00 } ]
        }
        """;

    /// <summary>
    /// Value holds a parsed JsonNode, so the examples carry real JSON objects, or a plain JSON
    /// string for the PIN samples, rather than escaped text.
    /// </summary>
    private sealed record Ex(string Summary, JsonNode Value);
    /// <summary>
    /// One documented status code and its description; no schema or body shape is attached.
    /// </summary>
    private sealed record ErrResp(int Code, string Description);

    /// <summary>
    /// Shared by the routes that talk to the Secure Element without signing. Static fields
    /// initialize in textual order, so this array and SignErrors must stay above ErrorResponses,
    /// which reads them; placed below it, they would still be null when that table is built.
    /// </summary>
    private static readonly ErrResp[] SeErrors =
    {
        new(400,"Secure Element rejected the operation (wrong PIN, wrong applet state, card removed mid-call, …) — see error/statusWord/posCode in the response."),
        new(503,"No card/reader available, or an unexpected failure talking to the Secure Element.")
    };

    /// <summary>
    /// The same array instance serves the v3 signing route and both legacy signing paths, so
    /// editing it changes all three.
    /// </summary>
    private static readonly ErrResp[] SignErrors =
    {
        new(400,"Field validation failed, no PIN verified yet, a different card than the one PIN-verified, or the verification URL isn't provisioned yet (NOT_INITIALIZED)."),
        new(403,"Free-tier annual production-turnover cap reached — activate Pro, or fall back to the online V-DALTEDOR."),
        new(503,"Secure Element error, or an unexpected failure while signing.")
    };

    /// <summary>
    /// Uses the same key format and case-insensitive comparison as Docs; routes without an entry
    /// keep only their generated responses.
    /// </summary>
    private static readonly Dictionary<string, ErrResp[]> ErrorResponses = new(StringComparer.OrdinalIgnoreCase)
    {
        ["GET /api/v3/se/version"] = SeErrors,
        ["GET /api/v3/se/pin-tries"] = SeErrors,
        ["GET /api/v3/se/amount-status"] = SeErrors,
        ["GET /api/v3/se/safety"] = SeErrors,
        ["GET /api/v3/se/identity"] = SeErrors,
        ["POST /api/v3/se/verify-pin"] = SeErrors,
        ["GET /api/v3/encryption-certificate"] = SeErrors,
        ["POST /api/v3/initialize"] = new[]
        {
            new ErrResp(503,"Could not read the Secure Element certificate — no card in the reader."),
            new ErrResp(400,"The card was read, but initialization failed afterwards (network/config error).")
        },
        ["POST /api/v3/audit/run"] = new[]
        {
            new ErrResp(400,"Secure Element error running the audit — see error/statusWord."),
            new ErrResp(503,"No card/reader, or the audit cycle failed unexpectedly.")
        },
        ["POST /api/v3/audit/local/export"] = new[]
        {
            new ErrResp(400,"Secure Element error — see error/statusWord."),
            new ErrResp(503,"No card/reader, or the export failed unexpectedly.")
        },
        ["POST /api/v3/audit/local/import"] = new[]
        {
            new ErrResp(404,"The {uid}.commands file wasn't found at the given path."),
            new ErrResp(400,"Secure Element error applying the imported commands — see error/statusWord."),
            new ErrResp(503,"No card/reader, or the import failed unexpectedly.")
        },
        ["POST /api/v3/tax-rates/resync"] = new[]
        {
            new ErrResp(400,"No PIN verified yet — verify the PIN first (POST /api/v3/pin)."),
            new ErrResp(503,"Token acquisition or the TaxCore round-trip failed (offline?).")
        },
        ["POST /api/v3/invoices/validate"] = new[] { new ErrResp(400, "Field-level validation failed: { message, modelState: [{ property, errors: [4-digit code] }] }.") },
        ["POST /api/v3/invoices/v2/validate"] = new[] { new ErrResp(400, "Parse or field-level validation failed: { message, modelState: [{ property, errors: [4-digit code] }] }.") },
        ["POST /api/v3/invoices"] = SignErrors,
        ["GET /api/v3/invoices/detail"] = new[] { new ErrResp(404, "No invoice found with that number.") },
        ["GET /api/v3/invoices/journal-pdf"] = new[] { new ErrResp(404, "No invoice found with that number, or it has no rendered receipt for the requested format.") },

        // ── Legacy V2 routes ──
        ["POST /api/sign"] = SignErrors,
        ["POST /api/sign/SignInvoice"] = SignErrors,
        ["GET /api/sign/{invoiceNumber}"] = new[] { new ErrResp(404, "No signed invoice found with that number.") }
    };

    /// <summary>
    /// The PIN entries pass a plain string that converts implicitly to a JsonNode string value,
    /// whereas verify-pin parses a JSON object, matching the different bodies the descriptions give
    /// for the two routes. Each call to InvoiceExamples or V2InvoiceExamples builds new nodes, so
    /// no two routes share a JsonNode instance.
    /// </summary>
    private static readonly Dictionary<string, Dictionary<string, Ex>> Examples = new(StringComparer.OrdinalIgnoreCase)
    {
        ["POST /api/v3/pin"] = new() { ["PIN"] = new("The operator PIN (plain text)", "3456") },
        ["POST /api/v3/invoices"] = InvoiceExamples(),
        ["POST /api/v3/invoices/validate"] = InvoiceExamples(),
        ["POST /api/v3/invoices/preview"] = InvoiceExamples(),
        ["POST /api/v3/invoices/v2/validate"] = V2InvoiceExamples(),
        ["POST /api/v3/se/verify-pin"] = new() { ["PIN"] = new("The operator PIN", ParseJson("{ \"pin\": \"3456\" }")) },

        // ── Legacy V2 routes ──
        ["POST /api/pin"] = new() { ["PIN"] = new("The operator PIN (plain text)", "3456") },
        ["POST /api/sign"] = V2InvoiceExamples(),
        ["POST /api/sign/SignInvoice"] = V2InvoiceExamples()
    };

    /// <summary>
    /// Builds three named examples from the constant JSON texts, parsing them anew on every call.
    /// </summary>
    private static Dictionary<string, Ex> InvoiceExamples() => new()
    {
        ["Normal sale"] = new("Cash sale of two items", ParseJson(NormalSaleJson)),
        ["Refund"] = new("Refund that references an original invoice", ParseJson(RefundJson)),
        ["Split payment"] = new("One item paid by card + mobile money", ParseJson(SplitPaymentJson))
    };

    /// <summary>
    /// The legacy routes get only a single sale sample.
    /// </summary>
    private static Dictionary<string, Ex> V2InvoiceExamples() => new()
    {
        ["Normal sale"] = new("Cash sale of two items", ParseJson(V2NormalSaleJson))
    };

    /// <summary>
    /// A syntax error in any constant sample throws here during static initialization of the class,
    /// which breaks the filter for every operation. The null-forgiving operator covers Parse
    /// returning null, which happens only for the JSON literal null, and none of the samples is
    /// that.
    /// </summary>
    private static JsonNode ParseJson(string json) => JsonNode.Parse(json)!;
}
