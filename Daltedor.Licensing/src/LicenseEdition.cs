/*
 * Lists the licence tiers; Unactivated comes first, so it is the default.
 */
namespace Daltedor.Licensing;

/// <summary>The tier of a license.</summary>
public enum LicenseEdition
{
    Unactivated,
    Free,
    Pro,
}
