namespace Daltedor.App;

/// <summary>
/// One row of the tax summary table.
/// </summary>
public sealed record TaxRow(string Label, string Category, string Rate, decimal Tax, int Invoices);

/// <summary>
/// One item row: name, quantity and total.
/// </summary>
public sealed record ItemRow(string Name, decimal Quantity, decimal Total);
