/*
 * A failed request to the tax service (token helper, token client), with the TLS facts of the
 * request when it got that far.
 */
namespace Daltedor.Networking;

public sealed class DaltedorRequestException : Exception
{
    public TlsDiagnostics? Diagnostics { get; }

    public DaltedorRequestException(string message) : base(message)
    {
    }

    public DaltedorRequestException(string message, TlsDiagnostics? diagnostics, Exception? innerException)
        : base(message, innerException)
    {
        Diagnostics = diagnostics;
    }
}
