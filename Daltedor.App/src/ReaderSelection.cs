/*
 * The card reader chosen in the desk app. The service in the same process opens the card through
 * the configured reader (DaltedorOptions.ReaderName, one shared options instance), so the choice
 * is kept there; null leaves the service on the first reader holding a card.
 */
using Microsoft.Extensions.Options;
using Daltedor.Configuration;

namespace Daltedor.App;

public sealed class ReaderSelection(IOptions<DaltedorOptions> options)
{
    public string? SelectedReader
    {
        get => options.Value.ReaderName;
        set => options.Value.ReaderName = value;
    }
}
