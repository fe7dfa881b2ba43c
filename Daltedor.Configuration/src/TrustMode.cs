namespace Daltedor.Configuration;

public enum TrustMode
{
    /// <summary>Validate the chain against a pinned custom CA certificate.</summary>
    CustomCa,

    /// <summary>Trust exactly one pinned server certificate.</summary>
    Pinning,

    /// <summary>Normal OS chain validation (default).</summary>
    SystemDefault
}
