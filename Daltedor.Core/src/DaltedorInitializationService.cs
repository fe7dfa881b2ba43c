/*
 * Sets up the controller from a DER-encoded tax authority certificate. It parses the certificate
 * for its UID and API URL, resolves the CA chain, fetches the environment configuration from that
 * URL, saves it under the UID and then synchronizes the clock against the configured NTP server.
 * Each step depends on the output of the step before it.
 */
using Daltedor.Configuration;
using Daltedor.Networking;
using Daltedor.Core.Fiscalization;
using Daltedor.Core.Time;
using Daltedor.Security;
using System.Security.Cryptography.X509Certificates;
using Microsoft.Extensions.Logging;

namespace Daltedor.Core;

public sealed record DaltedorInitializationResult(
    TaxCoreCertificateInfo Certificate, TaxCorePublicConfiguration Configuration, string ApiUrl, bool TimeSynchronized);

/// <summary>
/// Implementation of InitializeDaltedor: parse the cert, resolve its CA chain, fetch and
/// persist the environment configuration and synchronize the clock.
/// </summary>
public sealed class DaltedorInitializationService : IDaltedorInitializationService
{
    private readonly IEnvironmentConfigurationClient _configClient;
    private readonly ICaChainResolver _caChainResolver;
    private readonly IConfigurationStore _configStore;
    private readonly IDaltedorClock _clock;
    private readonly ILogger<DaltedorInitializationService> _logger;

    public DaltedorInitializationService(
        IEnvironmentConfigurationClient configClient,
        ICaChainResolver caChainResolver,
        IConfigurationStore configStore,
        IDaltedorClock clock,
        ILogger<DaltedorInitializationService> logger)
    {
        _configClient = configClient;
        _caChainResolver = caChainResolver;
        _configStore = configStore;
        _clock = clock;
        _logger = logger;
    }

    public async Task<DaltedorInitializationResult> InitializeAsync(
        byte[] certificateDer, CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(certificateDer);
        // A missing or whitespace-only API URL stops setup before any network call is made.
        var info = TaxCoreCertificate.Parse(certificateDer);
        if (string.IsNullOrWhiteSpace(info.TaxCoreApiUrl))
        {
            throw new InvalidOperationException(
                "The certificate does not contain a TaxCore API URL (OID 1.3.6.1.4.1.49952.*.5).");
        }

        using X509Certificate2 leaf = X509CertificateLoader.LoadCertificate(certificateDer);
        // A null chain makes FetchAsync receive an empty array. Otherwise it receives only the
        // chain's root certificate.
        ResolvedCaChain? chain = await _caChainResolver.ResolveAsync(leaf, cancellationToken).ConfigureAwait(false);
        // A null configuration becomes an InvalidOperationException, so nothing is saved and the
        // clock is never synced.
        TaxCorePublicConfiguration config = await _configClient.FetchAsync(
            info.TaxCoreApiUrl,
            chain is null ? Array.Empty<X509Certificate2>() : [chain.Root],
            cancellationToken).ConfigureAwait(false)
            ?? throw new InvalidOperationException("The environment configuration response was empty.");

        // Persist the environment configuration and synchronize the clock against its NTP server.
        ConfigurationData data = _configStore.Read(info.Uid) ?? new ConfigurationData();
        // The stored data for this UID is read first, so only these three fields are overwritten
        // and all others are kept. A null Endpoints gives a null VerificationURL.
        data.TaxCorePublicConfiguration = config;
        data.VerificationURL = config.Endpoints?.Root;
        data.TimeServerUrl = config.NtpServer;
        _configStore.Save(info.Uid, data);
        // The sync runs after the save, so if it throws, the new configuration is already
        // persisted.
        await _clock.SyncAsync(config.NtpServer, cancellationToken).ConfigureAwait(false);

        _logger.LogInformation(
            "Initialized DALTEDOR for {Uid} in {Env} ({Api}); time synchronized: {Sync}",
            info.Uid, config.EnvironmentName, info.TaxCoreApiUrl, _clock.IsSynchronized);
        // IsSynchronized is read after the sync, so a sync that finishes without succeeding is
        // reported as false.
        return new DaltedorInitializationResult(info, config, info.TaxCoreApiUrl, _clock.IsSynchronized);
    }
}
