/*
 * Seller details that the factory copies onto each fiscalization result.
 */
namespace Daltedor.Core.Fiscalization.V2;

public sealed record SellerIdentity(
    string Tin,
    string BusinessName,
    string LocationName,
    string Address,
    string District,
    string Mrc);
