namespace Daltedor.Core.Reports
{
    /// <summary>
    /// Represents a single sales line for an item.
    /// </summary>
    /// <param name="Name">Item name.</param>
    /// <param name="Gtin">Item GTIN.</param>
    /// <param name="Quantity">Total quantity sold.</param>
    /// <param name="Total">Value of the sold quantity.</param>
    public sealed record ItemSalesLine(string Name, string Gtin, decimal Quantity, decimal Total);
}
