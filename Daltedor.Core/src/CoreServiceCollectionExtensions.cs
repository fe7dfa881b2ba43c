/*
 * Registers every core component of the controller with a DI container, after first adding the
 * configuration, smart card, security and networking modules. Every registration here is a
 * singleton, so each type has one instance per container that all consumers share. Several
 * concrete types are registered once and then exposed under their interfaces through factories
 * that return that same instance. The hosted services added here are started and stopped by the
 * host, not by this method.
 */
using Daltedor.Configuration;
using Daltedor.Core.Alerts;
using Daltedor.Core.Audit;
using Daltedor.Core.Commands;
using Daltedor.Core.Fiscalization;
using Daltedor.Core.Journal;
using Daltedor.Core.Metering;
using Daltedor.Core.Online;
using Daltedor.Core.Pos;
using Daltedor.Core.Reports;
using Daltedor.Core.Storage;
using Daltedor.Core.Time;
using Daltedor.Networking;
using Daltedor.Security;
using Daltedor.SmartCard;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace Daltedor.Core;

/// <summary>Registers the core services (invoice processing, the InitializeDaltedor flow, audits,
/// reports and time synchronization) with the host's DI container.</summary>
public static class CoreServiceCollectionExtensions
{
    public static IServiceCollection AddDaltedor(this IServiceCollection services, IConfiguration configuration)
    {
        // Both arguments are checked before anything is registered, so a null argument leaves the
        // collection untouched.
        ArgumentNullException.ThrowIfNull(services);
        ArgumentNullException.ThrowIfNull(configuration);

        // Other modules are added first. With the default container, when a service type is
        // registered twice, the later registration is the one that gets resolved, so the order of
        // these calls matters.
        services.AddDaltedorConfiguration(configuration);
        services.AddDaltedorSmartCard();
        services.AddDaltedorSecurity();
        services.AddDaltedorNetworking();

        // The bearer token service, exposed under both of its interfaces.
        services.AddSingleton<TokenService>();
        // The factory resolves the concrete TokenService registration, so ITokenService and
        // ITaxCoreTokenProvider both hand out the same instance instead of each building its own.
        services.AddSingleton<ITokenService>(sp => sp.GetRequiredService<TokenService>());
        services.AddSingleton<ITaxCoreTokenProvider>(sp => sp.GetRequiredService<TokenService>());

        // Audit queue, tax-rate store and invoice records.
        services.AddSingleton<DaltedorDatabase>();
        services.AddSingleton<IAuditQueue, LiteDbAuditQueue>();
        services.AddSingleton<ILocalAuditBoundaryStore, LiteDbLocalAuditBoundaryStore>();
        services.AddSingleton<IAuditProofStore, LiteDbAuditProofStore>();
        services.AddSingleton<IPendingAckStore, LiteDbPendingAckStore>();
        services.AddSingleton<IAuditEventLogStore, LiteDbAuditEventLogStore>();
        services.AddSingleton<ITaxRateStore, LiteDbTaxRateStore>();
        services.AddSingleton<TaxRateProvisioning>();
        services.AddSingleton<IInvoiceRecordStore, LiteDbInvoiceRecordStore>();

        // Turnover meter + report service, the processing pipeline and the InitializeDaltedor flow.
        services.AddSingleton<ITurnoverMeter, TurnoverMeter>();
        services.AddSingleton<IReportService, ReportService>();
        services.AddSingleton<IPosInvoiceService, PosInvoiceService>();
        services.AddSingleton<RequestIdLock>();

        // Local PIN cache. The default is in-memory.
        services.AddSingleton<ISePinCache, InMemorySePinCache>();
        services.AddSingleton<IInvoiceRecoveryStore, LiteDbInvoiceRecoveryStore>();
        services.AddSingleton<IV2InvoiceRecoveryStore, LiteDbV2InvoiceRecoveryStore>();
        services.AddSingleton<IPendingSignStore, LiteDbPendingSignStore>();
        // Hosted services run only once the host starts, not when this method is called.
        services.AddHostedService<InvoiceReconciler>();
        services.AddSingleton<IPinLockoutStore, LiteDbPinLockoutStore>();
        services.AddSingleton<IClockWatermarkStore, LiteDbClockWatermarkStore>();
        // NTP-backed time source, process-wide singleton.
        services.AddSingleton<IDaltedorClock, NtpDaltedorClock>();
        services.AddHostedService<TimeSyncBackgroundService>();
        services.AddSingleton<IJournalService, JournalService>();
        services.AddSingleton<IDaltedorInitializationService, DaltedorInitializationService>();
        services.AddSingleton<IFiscalizationService, FiscalizationService>();
        services.AddSingleton<ITaxCorePublicKeyProvider, TaxCorePublicKeyProvider>();
        services.AddSingleton<IAuditService, AuditService>();
        services.AddSingleton<IAdminAlertService, SlsAdminAlertService>();
        services.AddSingleton<AuditCadence>();
        services.AddSingleton<AuditDriveSelection>();
        services.AddSingleton<AuditTrigger>();
        services.AddSingleton<IAuditOrchestrator, AuditOrchestrator>();
        services.AddSingleton<ILocalAuditService, LocalAuditService>();
        services.AddHostedService<AuditBackgroundService>();
        services.AddHostedService<RemovableMediaAuditService>();
        services.AddSingleton<TaxCoreConnectionStatus>();
        // Uses the same forwarding pattern, so the concrete TaxCoreConnectionStatus and its
        // interface share one instance and its state.
        services.AddSingleton<ITaxCoreConnectionStatus>(sp => sp.GetRequiredService<TaxCoreConnectionStatus>());
        services.AddHostedService<OnlineStatusBackgroundService>();
        services.AddSingleton<TaxCoreReachability>();
        // Forwarded the same way, so consumers of TaxCoreReachability and of ITaxCoreReachability
        // see the same instance.
        services.AddSingleton<ITaxCoreReachability>(sp => sp.GetRequiredService<TaxCoreReachability>());
        services.AddHostedService<TaxCoreReachabilityBackgroundService>();
        services.AddSingleton<ICommandProcessor, CommandProcessor>();

        // Returns the same collection so that further registrations can be chained.
        return services;
    }
}
