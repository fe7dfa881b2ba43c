/*
 * Admin alerts raised by the core (today: a Proof of Audit stuck past its timeout), sent to the
 * licence server's alert intake through the licence service, the same way the audit service sends
 * its own alerts. The send is not awaited, so a slow or refused alert never holds up the caller.
 */
using Microsoft.Extensions.Options;
using Daltedor.Configuration;
using Daltedor.Licensing;

namespace Daltedor.Core.Alerts;

public enum AdminAlertKind
{
    AuditCadenceStuck,
}

public interface IAdminAlertService
{
    void Notify(AdminAlertKind kind, string message);
}

public sealed class SlsAdminAlertService(LicenseService license, IOptions<DaltedorOptions> options) : IAdminAlertService
{
    public void Notify(AdminAlertKind kind, string message)
        => _ = license.NotifyAdminAsync(kind switch
        {
            AdminAlertKind.AuditCadenceStuck => "audit.cadence_stuck",
            _ => kind.ToString(),
        }, "warning", message, options.Value.Notifications.AdminAlertEmail);
}
