/*
 * Wraps the list of items returned by the item report.
 */

namespace Daltedor.Core.Reports;

public sealed class ListOfItemsResponse
{
    public List<ItemDto> Items { get; set; } = new();
}
