namespace Daltedor.Configuration;

/// <summary>
/// Licensing hardening. When locked, licensing is forced on, the SLS URL is fixed to production,
/// and insecure TLS is disallowed.
/// </summary>
public static class LicensingLock
{
    public const string ProductionSlsBaseUrl = "https://sls.vendor.example";

    /// <summary>
    /// Always true; there is no runtime or file-based switch to turn the lock off.
    /// </summary>
    public static bool Locked => true;

    public static void Apply(LicensingOptions licensing)
    {
        Apply(licensing, Locked);
    }

    public static void Apply(LicensingOptions licensing, bool locked)
    {
        if (!locked)
        {
            return;
        }

        licensing.Enabled = true;
        licensing.SlsBaseUrl = ProductionSlsBaseUrl;
        licensing.AllowInsecureTls = false;
    }
}
