/*
 * Starts the API in-process for the tests and offers request helpers. InitializeAsync copies the
 * card settings and certificate files into a temporary root and points the card and token
 * environment variables at these copies. It then builds the app with the service's own
 * ConfigureServices and MapEndpoints and aims Http at the address the listener bound. GetAsync,
 * PostJsonAsync, PinAsync and SignAsync send requests through that client, and ReadyAsync must run
 * before signing. DisposeAsync stops the app and deletes the root.
 */
using System.Net.Http.Headers;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.Json;
using Daltedor.Api;
using Daltedor.Libraries.Tests;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;

namespace Daltedor.Api.Tests;

/// <summary>
/// The service as Program.cs starts it, on a loopback port, with its own data folder and its own copy of the
/// stand-in card (stubs/PCSC, state and keys), the card key in SoftHSM2 and stubs/TaxCoreServer.
/// </summary>
public sealed class ApiHost : IAsyncLifetime
{
    public const string Pin = "1234";
    public const string Uid = "DLTD0001";
    private readonly TaxCoreStandIn _taxCore = new();
    /// <summary>
    /// A fresh temporary root per fixture, holding data, PCSC and certs; DisposeAsync removes it.
    /// </summary>
    private readonly string _root = Directory.CreateTempSubdirectory("daltedor-api-").FullName;

    public WebApplication App { get; private set; } = null!;
    public HttpClient Http { get; private set; } = null!;
    public string DataDirectory => Path.Combine(_root, "data");
    public string CardKey => Path.Combine(_root, "certs", "card.key");

    /// <summary>
    /// On Unix, Environment.SetEnvironmentVariable does not change the C environment, so
    /// SOFTHSM2_CONF goes through libc setenv where the native PKCS#11 module can read it.
    /// </summary>
    [DllImport("libc")]
    private static extern int setenv(string name, string value, int overwrite);

    public async Task InitializeAsync()
    {
        string certs = Path.Combine(_root, "certs");
        Directory.CreateDirectory(Path.Combine(_root, "PCSC"));
        Directory.CreateDirectory(certs);
        File.Copy(Path.Combine(_taxCore.Stubs, "PCSC", "card.json"), Path.Combine(_root, "PCSC", "card.json"));
        // card-state.json is left out of the copy.
        foreach (var file in Directory.GetFiles(_taxCore.Certs).Where(f => !f.EndsWith("card-state.json")))
            File.Copy(file, Path.Combine(certs, Path.GetFileName(file)));
        // The card settings path points at this host's copy, so files the tests move or change
        // here stay within this root.
        Environment.SetEnvironmentVariable("PCSC_CARD_SETTINGS", Path.Combine(_root, "PCSC", "card.json"));
        setenv("SOFTHSM2_CONF", Path.Combine(_taxCore.Certs, "softhsm2.conf"), 1);

        // Command-line arguments set the data folder, the listen port, trust in the copied CA and
        // the PKCS#11 module path. They also switch off the background audit, so the tests start
        // audit runs themselves.
        var builder = WebApplication.CreateBuilder(new WebApplicationOptions
        {
            ContentRootPath = Path.Combine(_taxCore.Stubs, "..", "Daltedor.Api"),
            Args =
            [
                "--Daltedor:DataDirectory=" + DataDirectory,
                "--Daltedor:Listen:Port=18888",
                "--Daltedor:TrustMode=CustomCa",
                "--Daltedor:TrustedCaCertificatePath=" + Path.Combine(certs, "ca.pem"),
                "--Daltedor:Pkcs11ModulePath=/usr/lib/softhsm/libsofthsm2.so",
                "--Daltedor:EnableBackgroundAudit=false",
            ],
        });
        DaltedorApiHost.ConfigureServices(builder);
        App = builder.Build();
        DaltedorApiHost.MapEndpoints(App);
        await App.StartAsync();
        // The base address is the URL the listener actually resolved, not one rebuilt from the
        // configured port.
        Http = new HttpClient { BaseAddress = new Uri(App.Services.GetRequiredService<EsdcListener.Binding>().LocalUrl) };
    }

    public async Task DisposeAsync()
    {
        // Teardown runs in reverse order of setup, and the root is deleted last, after the app has
        // stopped.
        Http.Dispose();
        await App.StopAsync();
        await App.DisposeAsync();
        _taxCore.Dispose();
        Directory.Delete(_root, recursive: true);
    }

    public async Task<(int Status, JsonElement Body)> GetAsync(string url)
    {
        using var response = await Http.GetAsync(url);
        return ((int)response.StatusCode, await ReadAsync(response));
    }

    public async Task<(int Status, JsonElement Body)> PostJsonAsync(string url, string json, string? requestId = null)
    {
        using var request = new HttpRequestMessage(HttpMethod.Post, url) { Content = new StringContent(json, Encoding.UTF8, "application/json") };
        // RequestId is sent only when given; the invoice tests use it to recover a result.
        if (requestId is not null) request.Headers.Add("RequestId", requestId);
        using var response = await Http.SendAsync(request);
        return ((int)response.StatusCode, await ReadAsync(response));
    }

    /// <summary>A PIN as a POS sends it: plain text; the answer is its 4-digit code.</summary>
    public async Task<string> PinAsync(string pin, string route = "api/v3/pin")
    {
        // The body is the bare PIN as plain text, and the answer is read as plain text, not JSON.
        using var response = await Http.PostAsync(route, new StringContent(pin));
        return await response.Content.ReadAsStringAsync();
    }

    /// <summary>Environment saved and PIN verified (which loads the card's tax rates from TaxCore).</summary>
    public async Task ReadyAsync()
    {
        (await Http.PostAsync("api/v3/initialize", null)).EnsureSuccessStatusCode();
        Assert.Equal("0100", await PinAsync(Pin));
    }

    public async Task<JsonElement> SignAsync(string json, string? requestId = null)
    {
        var (status, body) = await PostJsonAsync("api/v3/invoices", json, requestId);
        // The body is the failure message, so a rejected invoice shows the service's answer.
        Assert.True(status == 200, body.ToString());
        return body;
    }

    /// <summary>
    /// A v3 invoice of two items totalling 23.00, paid 23.00 in cash: 2 × 5.00 plus 1 × 13.00. A
    /// referent adds referentDocumentNumber and a time one minute before now, as the refund and
    /// copy tests pass.
    /// </summary>
    public static string Sale(string type = "Normal", string transaction = "Sale", string? referent = null, string label = "A") =>
        $$"""
        {"invoiceType":"{{type}}","transactionType":"{{transaction}}","cashier":"Jack",
         {{(referent is null ? "" : $"\"referentDocumentNumber\":\"{referent}\",\"referentDocumentDT\":\"{DateTime.Now.AddMinutes(-1):yyyy-MM-ddTHH:mm:ss}\",")}}
         "payment":[{"amount":23.00,"paymentType":"Cash"}],
         "items":[{"name":"Coffee","quantity":2,"unitPrice":5.00,"labels":["{{label}}"],"totalAmount":10.00},
                  {"name":"Sandwich","quantity":1,"unitPrice":13.00,"labels":["{{label}}"],"totalAmount":13.00}]}
        """;

    public static async Task<byte[]> BytesAsync(HttpResponseMessage response)
    {
        // The response is disposed once its bytes are read.
        using (response)
        {
            Assert.True(response.IsSuccessStatusCode, await response.Content.ReadAsStringAsync());
            return await response.Content.ReadAsByteArrayAsync();
        }
    }

    private static async Task<JsonElement> ReadAsync(HttpResponseMessage response)
    {
        string text = await response.Content.ReadAsStringAsync();
        MediaTypeHeaderValue? type = response.Content.Headers.ContentType;
        // A JSON body is parsed and cloned so the element stands alone. Any other or empty body
        // becomes a JSON string, e.g. an empty body gives "".
        return type?.MediaType?.Contains("json") == true && text.Length > 0
            ? JsonDocument.Parse(text).RootElement.Clone()
            : JsonSerializer.SerializeToElement(text);
    }
}
