/*
 * Calls the service's route groups as a POS would, through the shared ApiHost fixture, so every
 * test in ApiTests runs against one app, one card and one data folder. Tests that sign call
 * ReadyAsync first, because other tests change the PIN state. Tests that lock the PIN or move the
 * card key restore them in finally blocks so later tests find a working card. Str turns any JSON
 * value into text for comparison. ListenTests calls EsdcListener.Resolve directly, without the
 * host.
 */
using System.Text.Json;
using Daltedor.Core.Diagnostics;
using Daltedor.Core.Storage;
using Microsoft.Extensions.DependencyInjection;

namespace Daltedor.Api.Tests;

/// <summary>Each route group as a POS calls it, against the started service and its stand-ins.</summary>
public sealed class ApiTests(ApiHost host) : IClassFixture<ApiHost>
{
    /// <summary>
    /// JsonElement.ToString gives a string's value and a number's raw text, so codes compare alike
    /// in either form.
    /// </summary>
    private static string Str(JsonElement e, string name) => e.GetProperty(name).ToString();

    [Fact]
    public async Task Root_attention_and_status_answer_without_a_reader_in_the_query()
    {
        // The root answers with non-JSON text, which ReadAsync wraps as a JSON string.
        Assert.Contains("PELTANIX ESDC", (await host.GetAsync("/")).Body.GetString());
        // Three route aliases must give the same attention answer.
        foreach (var route in new[] { "api/v3/attention", "api/attention", "api/Status/Attention" })
        {
            var (status, body) = await host.GetAsync(route);
            Assert.Equal(200, status);
            Assert.Equal("0000", Str(body, "ATT_GSC"));
        }

        var v3 = await host.GetAsync("api/v3/status");
        Assert.Equal(200, v3.Status);
        Assert.Equal(ApiHost.Uid, Str(v3.Body, "uid"));
        foreach (var route in new[] { "api/status", "api/Status/GetStatus" })
        {
            var (status, body) = await host.GetAsync(route);
            Assert.Equal(200, status);
            Assert.Empty(body.GetProperty("GSC").EnumerateArray());
        }
    }

    [Fact]
    public async Task Initialize_saves_the_environment_that_the_parameter_and_tax_rate_routes_serve()
    {
        // Initialize accepts an empty body.
        var (status, init) = await host.PostJsonAsync("api/v3/initialize", "");
        Assert.Equal(200, status);
        Assert.Equal("Daltedor Test", Str(init, "environment"));
        foreach (var route in new[] { "api/v3/environment-parameters", "api/environment-parameters", "api/Status/GetTaxAuthorityParams" })
            Assert.Equal("Daltedor Test Tax Authority", Str((await host.GetAsync(route)).Body, "organizationName"));

        Assert.Equal("0100", await host.PinAsync(ApiHost.Pin));
        var rates = (await host.GetAsync("api/v3/tax-rates")).Body;
        Assert.Equal(JsonValueKind.Object, rates.GetProperty("currentTaxRates").ValueKind);
        Assert.True((await host.PostJsonAsync("api/v3/tax-rates/resync", "")).Body.GetProperty("resynced").GetBoolean());
    }

    [Fact]
    public async Task Pin_answers_right_wrong_and_locked_and_the_lock_ends_in_its_code_without_a_windows_prompt()
    {
        try
        {
            Assert.Equal("2100", await host.PinAsync("9999"));
            Assert.Equal("0100", await host.PinAsync(ApiHost.Pin, "api/pin"));
            // After the right PIN, three wrong tries in a row lock the card, so the right PIN then
            // returns 2110 instead of 0100.
            for (int i = 0; i < 3; i++)
                Assert.Equal("2100", await host.PinAsync("9999", "api/Status/VerifyPin"));
            Assert.Equal("2110", await host.PinAsync(ApiHost.Pin));
            // The v3 verify route reports the lock as status 400, carrying the same code in
            // posCode.
            var (status, body) = await host.PostJsonAsync("api/v3/se/verify-pin", """{"pin":"1234"}""");
            Assert.Equal(400, status);
            Assert.Equal(2110, body.GetProperty("posCode").GetInt32());
        }
        finally
        {
            // Stands for the administrator's approval, so the card's tries come back for the other tests.
            host.App.Services.GetRequiredService<IPinLockoutStore>().RecordSuccess(ApiHost.Uid);
            // Once the lockout store records success, the right PIN is accepted again.
            Assert.Equal("0100", await host.PinAsync(ApiHost.Pin));
        }
    }

    [Fact]
    public async Task Secure_element_probes_read_the_card()
    {
        Assert.False(string.IsNullOrEmpty(Str((await host.GetAsync("api/v3/se/version")).Body, "version")));
        Assert.True((await host.GetAsync("api/v3/se/pin-tries")).Body.GetProperty("triesLeft").GetInt32() > 0);
        Assert.True((await host.GetAsync("api/v3/se/amount-status")).Body.GetProperty("limit").GetDecimal() > 0);
        Assert.False((await host.GetAsync("api/v3/se/safety")).Body.GetProperty("pinBlocked").GetBoolean());
        // The identity comes from the card copied in by ApiHost.
        Assert.Equal("500012345", Str((await host.GetAsync("api/v3/se/identity")).Body, "tin"));
        Assert.StartsWith("-----BEGIN PUBLIC KEY-----", Str((await host.GetAsync("api/v3/encryption-certificate")).Body, "publicKeyPem"));
        Assert.True((await host.PostJsonAsync("api/v3/se/verify-pin", """{"pin":"1234"}""")).Body.GetProperty("verified").GetBoolean());
    }

    [Fact]
    public async Task Invoices_sign_as_sale_refund_and_copy_and_are_recovered_by_request_id()
    {
        await host.ReadyAsync();
        var requestId = Guid.NewGuid().ToString("N");
        using (var request = new HttpRequestMessage(HttpMethod.Post, "api/v3/invoices") { Content = new StringContent(ApiHost.Sale(), System.Text.Encoding.UTF8, "application/json") })
        {
            // The response echoes the RequestId header, and the same id later recovers the signed
            // invoice through invoices/{id}.
            request.Headers.Add("RequestId", requestId);
            using var response = await host.Http.SendAsync(request);
            Assert.Equal(requestId, response.Headers.GetValues("RequestId").Single());
        }
        var sale = (await host.GetAsync("api/v3/invoices/" + requestId)).Body;
        string number = Str(sale, "invoiceNumber");
        // Each counter ends in a suffix set by invoice and transaction type: Normal/Sale,
        // Normal/Refund and Copy/Sale give NS, NR and CS. The refund and the copy refer to the
        // sale's number.
        Assert.EndsWith("NS", Str(sale, "invoiceCounter"));

        Assert.EndsWith("NR", Str(await host.SignAsync(ApiHost.Sale(transaction: "Refund", referent: number)), "invoiceCounter"));
        Assert.EndsWith("CS", Str(await host.SignAsync(ApiHost.Sale(type: "Copy", referent: number)), "invoiceCounter"));
        // An unknown request id answers with a JSON null body.
        Assert.Equal(JsonValueKind.Null, (await host.GetAsync("api/v3/invoices/no-such-request")).Body.ValueKind);
    }

    [Fact]
    public async Task Legacy_v2_routes_sign_and_recover_by_invoice_number()
    {
        await host.ReadyAsync();
        // The v2 body uses the short keys IT and TT and writes quantities and amounts as strings.
        const string v2 = """{"IT":"Normal","TT":"Sale","PaymentType":"Cash","Items":[{"name":"Coffee","quantity":"2","unitPrice":"5.00","labels":["A"],"totalAmount":"10.00"}]}""";
        var (status, signed) = await host.PostJsonAsync("api/sign", v2);
        Assert.Equal(200, status);
        Assert.Equal(200, (await host.PostJsonAsync("api/sign/SignInvoice", v2)).Status);
        // IN is the signed invoice's number and IC its counter; fetching by IN must return the
        // same counter.
        Assert.Equal(Str(signed, "IC"), Str((await host.GetAsync("api/sign/" + Str(signed, "IN"))).Body, "IC"));
        Assert.Equal(404, (await host.GetAsync("api/sign/NO-SUCH-1")).Status);
    }

    [Fact]
    public async Task Helpers_build_signing_bytes_and_validate_and_preview_with_the_cards_tax_rates()
    {
        await host.ReadyAsync();
        // The signing-bytes route takes numeric invoice and transaction types plus tax items, and
        // reports the length it built.
        var bytes = await host.PostJsonAsync("api/v3/invoices/signing-bytes",
            """{"tin":"500012345","invoiceType":0,"transactionType":0,"totalAmount":23.00,"taxItems":[{"categoryOrderId":1,"amount":3.00}]}""");
        Assert.True(bytes.Body.GetProperty("length").GetInt32() > 0);
        Assert.True((await host.PostJsonAsync("api/v3/invoices/validate", ApiHost.Sale())).Body.GetProperty("valid").GetBoolean());
        // Malformed JSON gives status 400, not a valid:false answer.
        Assert.Equal(400, (await host.PostJsonAsync("api/v3/invoices/validate", "{not json")).Status);
        var preview = (await host.PostJsonAsync("api/v3/invoices/preview", ApiHost.Sale())).Body;
        Assert.Equal(23.00m, preview.GetProperty("total").GetDecimal());
        // Signed tax amounts are rounded to two decimals before they are compared with the
        // preview's lines, which are taken as given.
        var signedTax = (await host.SignAsync(ApiHost.Sale())).GetProperty("taxItems").EnumerateArray().Select(t => (Str(t, "label"), decimal.Round(t.GetProperty("amount").GetDecimal(), 2)));
        Assert.Equal(signedTax, preview.GetProperty("taxLines").EnumerateArray().Select(t => (Str(t, "label"), t.GetProperty("amount").GetDecimal())));
        // A label the card has no rate for fails validation, with 2310 in the body.
        var unknownLabel = await host.PostJsonAsync("api/v3/invoices/validate", ApiHost.Sale(label: "Z"));
        Assert.Equal(400, unknownLabel.Status);
        Assert.Contains("2310", unknownLabel.Body.ToString());
        Assert.True((await host.PostJsonAsync("api/v3/invoices/v2/validate",
            """{"IT":"Normal","TT":"Sale","PaymentType":"Cash","Items":[{"name":"Tea","quantity":"1","unitPrice":"4.00","labels":["A"],"totalAmount":"4.00"}]}""")).Body.GetProperty("valid").GetBoolean());
    }

    [Fact]
    public async Task Signed_invoices_are_listed_detailed_and_rendered_as_pdf()
    {
        await host.ReadyAsync();
        string number = Str(await host.SignAsync(ApiHost.Sale()), "invoiceNumber");

        Assert.Contains((await host.GetAsync("api/v3/invoices")).Body.EnumerateArray(), i => Str(i, "invoiceNumber") == number);
        var detail = (await host.GetAsync("api/v3/invoices/detail?number=" + number)).Body;
        Assert.Equal(404, (await host.GetAsync("api/v3/invoices/detail?number=NO-SUCH-1")).Status);
        // The journal PDF with no format and with a4 must both start with the %PDF signature.
        foreach (var format in new[] { "", "&format=a4" })
            Assert.Equal("%PDF", System.Text.Encoding.ASCII.GetString(await ApiHost.BytesAsync(await host.Http.GetAsync($"api/v3/invoices/journal-pdf?number={number}{format}")), 0, 4));

        // The detail's journalModelJson is embedded unquoted as the model object, so the render
        // route takes back the same model.
        string journal = $$"""{"model":{{Str(detail, "journalModelJson")}}}""";
        using var rendered = await host.Http.PostAsync("api/v3/invoices/journal", new StringContent(journal, System.Text.Encoding.UTF8, "application/json"));
        Assert.Equal("%PDF", System.Text.Encoding.ASCII.GetString(await ApiHost.BytesAsync(rendered), 0, 4));
    }

    [Fact]
    public async Task Reports_sum_the_signed_invoices_and_export_to_excel()
    {
        await host.ReadyAsync();
        await host.SignAsync(ApiHost.Sale());
        // A window from today's UTC midnight to the next, in round-trip format. Other tests in the
        // class also sign, so counts and totals are checked only as lower bounds.
        string window = $"from={DateTime.UtcNow.Date:o}&to={DateTime.UtcNow.Date.AddDays(1):o}";
        Assert.True((await host.GetAsync("api/v3/reports/daily?" + window)).Body.GetProperty("totalInvoices").GetInt32() >= 1);
        Assert.True((await host.GetAsync("api/v3/reports/payment-types?" + window)).Body.GetProperty("total").GetDecimal() >= 23m);
        Assert.True((await host.GetAsync("api/v3/reports/tax-amounts?" + window)).Body.GetProperty("total").GetDecimal() > 0m);
        Assert.Contains((await host.GetAsync("api/v3/reports/list-of-items?" + window)).Body.GetProperty("items").EnumerateArray(), i => Str(i, "name") == "Sandwich" && i.GetProperty("unitPrice").GetDecimal() == 13.00m);
        Assert.Equal(ApiHost.Uid, Str((await host.GetAsync($"api/v3/reports/detailed?{window}&uid={ApiHost.Uid}")).Body, "uid"));
        // An xlsx file is a ZIP archive, so its first two bytes are PK.
        var xlsx = await ApiHost.BytesAsync(await host.Http.GetAsync("api/v3/reports/detailed/excel?" + window));
        Assert.Equal("PK", System.Text.Encoding.ASCII.GetString(xlsx, 0, 2));
    }

    [Fact]
    public async Task Audit_exports_and_imports_through_a_folder_runs_online_and_keeps_its_state()
    {
        await host.ReadyAsync();
        await host.SignAsync(ApiHost.Sale());
        Assert.True((await host.GetAsync("api/v3/audit/status?uid=" + ApiHost.Uid)).Body.GetProperty("queuedPackages").GetInt32() >= 1);
        Assert.Equal(200, (await host.GetAsync("api/v3/audit/status")).Status);

        // Export and import use a folder under the data directory as their drive.
        string drive = Path.Combine(host.DataDirectory, "usb");
        Directory.CreateDirectory(drive);
        var export = (await host.PostJsonAsync("api/v3/audit/local/export?path=" + Uri.EscapeDataString(drive), "")).Body;
        Assert.True(export.GetProperty("arpWritten").GetBoolean());
        // Before a .commands file exists in the folder, import answers 404.
        Assert.Equal(404, (await host.PostJsonAsync("api/v3/audit/local/import?path=" + Uri.EscapeDataString(drive), "")).Status);
        // A commands file named after the card's UID holds one command; importing it processes
        // that command and writes a .results file beside it.
        File.WriteAllText(Path.Combine(drive, ApiHost.Uid + ".commands"),
            $$"""[{"commandId":"{{Guid.NewGuid()}}","type":1,"payload":"127.0.0.1","uid":"{{ApiHost.Uid}}"}]""");
        Assert.Equal(1, (await host.PostJsonAsync("api/v3/audit/local/import?path=" + Uri.EscapeDataString(drive), "")).Body.GetProperty("commandsProcessed").GetInt32());
        Assert.True(File.Exists(Path.Combine(drive, ApiHost.Uid + ".results")));

        // The cadence state is cleared before the run, which must then submit at least the package
        // queued by the sale above.
        Assert.True((await host.PostJsonAsync("api/v3/audit/cadence/reset", "")).Body.GetProperty("cleared").GetBoolean());
        var run = (await host.PostJsonAsync("api/v3/audit/run", "")).Body;
        Assert.True(run.GetProperty("packagesSubmitted").GetInt32() >= 1, run.ToString());
        Assert.NotEmpty((await host.GetAsync($"api/v3/audit/history?uid={ApiHost.Uid}&count=5")).Body.EnumerateArray());
    }

    [Fact]
    public async Task Licence_check_and_diagnostics_send_are_refused_with_no_server()
    {
        // This host has no licence server, so the check-in fails and the licence stays non-Pro.
        var licence = (await host.PostJsonAsync("api/v3/license/check-now", "")).Body;
        Assert.False(licence.GetProperty("checkedIn").GetBoolean());
        Assert.False(licence.GetProperty("isPro").GetBoolean());
        var diagnostics = (await host.PostJsonAsync("api/v3/diagnostics/send", "")).Body;
        Assert.False(diagnostics.GetProperty("sent").GetBoolean());
        Assert.False(string.IsNullOrEmpty(Str(diagnostics, "error")));
    }

    [Fact]
    public async Task Swagger_serves_both_documents_with_only_the_tags_their_operations_use()
    {
        foreach (var (doc, path) in new[] { ("v3", "/api/v3/invoices"), ("legacy-v2", "/api/sign") })
        {
            var swagger = (await host.GetAsync($"swagger/{doc}/swagger.json")).Body;
            Assert.True(swagger.GetProperty("paths").TryGetProperty(path, out _));
            // Collects every tag used by any operation under any path.
            var used = swagger.GetProperty("paths").EnumerateObject().SelectMany(p => p.Value.EnumerateObject())
                .SelectMany(o => o.Value.GetProperty("tags").EnumerateArray()).Select(t => t.GetString()).ToHashSet();
            // Both lists are sorted, and the declared tags must equal the used set exactly, so the
            // document declares no tag that no operation uses.
            Assert.Equal(used.Order(), swagger.GetProperty("tags").EnumerateArray().Select(t => Str(t, "name")).Order());
        }
        Assert.Equal(200, (await host.GetAsync("swagger-legacy.css")).Status);
    }

    [Fact]
    public async Task Requests_are_refused_without_a_pin_without_a_card_and_when_invalid()
    {
        await host.ReadyAsync();
        var invalid = await host.PostJsonAsync("api/v3/invoices", ApiHost.Sale(label: "Z"));
        Assert.Equal(400, invalid.Status);
        // The validation code is the first error of the first modelState entry.
        Assert.Equal("2310", invalid.Body.GetProperty("modelState")[0].GetProperty("errors")[0].GetString());

        Assert.Equal("2100", await host.PinAsync("9999")); // a wrong PIN drops the cached one
        var noPin = await host.PostJsonAsync("api/sign", """{"IT":"Normal","TT":"Sale","PaymentType":"Cash","Items":[{"name":"Tea","quantity":"1","unitPrice":"4.00","labels":["A"],"totalAmount":"4.00"}]}""");
        // With no cached PIN, the legacy sign route answers 1500.
        Assert.Equal("1500", noPin.Body.GetProperty("modelState")[0].GetProperty("errors")[0].GetString());

        Assert.Equal("0100", await host.PinAsync(ApiHost.Pin));
        // Moving the card key file away makes the card unavailable to the service; the finally
        // block moves it back for later tests.
        File.Move(host.CardKey, host.CardKey + ".out");
        try
        {
            // While the key is missing, attention, signing, status and PIN all answer 1300.
            Assert.Equal("1300", Str((await host.GetAsync("api/v3/attention")).Body, "ATT_GSC"));
            var noCard = await host.PostJsonAsync("api/v3/invoices", ApiHost.Sale());
            Assert.Equal("1300", noCard.Body.GetProperty("modelState")[0].GetProperty("errors")[0].GetString());
            Assert.Contains("1300", (await host.GetAsync("api/v3/status")).Body.GetProperty("gsc").EnumerateArray().Select(g => g.GetString()));
            Assert.Equal("1300", await host.PinAsync(ApiHost.Pin));
        }
        finally
        {
            File.Move(host.CardKey + ".out", host.CardKey);
        }
    }

    [Fact]
    public async Task The_days_log_file_holds_the_warnings_the_diagnostics_upload_reads()
    {
        Assert.Equal("2100", await host.PinAsync("9999"));
        Assert.Equal("0100", await host.PinAsync(ApiHost.Pin));
        // The log file is named by the local date. ReadWrite and Delete sharing let the test read
        // it while the service keeps it open for writing.
        string file = Path.Combine(host.DataDirectory, "logs", $"daltedor-{DateTime.Now:yyyyMMdd}.log");
        using var stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete);
        // DiagnosticsLogFilter keeps warnings and errors only, and the wrong PIN entered above
        // must be among them.
        Assert.Contains("Wrong PIN entered for card " + ApiHost.Uid, DiagnosticsLogFilter.WarningsAndErrors(new StreamReader(stream).ReadToEnd()));
    }
}

/// <summary>The listen address the service binds, resolved from its options.</summary>
public sealed class ListenTests
{
    [Fact]
    public void An_ipv6_interface_address_gives_a_url_the_server_can_bind()
    {
        // An IPv6 interface address with network access allowed. The URL must put the address in
        // brackets for Uri to parse it, and its port must match the binding's.
        var binding = EsdcListener.Resolve(new Daltedor.Configuration.ListenOptions { AllowNetworkAccess = true, NetworkInterface = "::1", Port = 18890 });

        Assert.True(Uri.TryCreate(binding.Url, UriKind.Absolute, out var url), binding.Url);
        Assert.Equal("[::1]", url.Host);
        Assert.Equal(binding.Port, url.Port);
    }
}
