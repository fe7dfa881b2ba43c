/*
 * Holds the build-time licence constants, which callers read directly without creating any
 * instance.
 */
namespace Daltedor.Licensing;

/// <summary>
/// The license embedded at build time: the <see cref="ProductKey"/> and the license
/// <see cref="Token"/>, which is null when no token is embedded.
/// </summary>
public static class BuiltInLicense
{
    public const string ProductKey = "XPOS-ESDC-ACCREDITATION";
    public const string? Token = null;
}
