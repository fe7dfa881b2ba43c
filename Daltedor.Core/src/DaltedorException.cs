/*
 * Defines the exception the core throws to carry an DALTEDOR response code, and optionally TLS
 * diagnostics, along with the message and inner exception.
 */
using Daltedor.Networking;

namespace Daltedor.Core;

/// <summary>
/// Exception carrying an DALTEDOR response code and, optionally, TLS diagnostics.
/// </summary>
public sealed class DaltedorException : Exception
{
    public ResponseCodes Code { get; }
    public TlsDiagnostics? Diagnostics { get; }

    public DaltedorException(ResponseCodes code, string message, Exception? inner = null, TlsDiagnostics? diagnostics = null)
        : base(message, inner)
    {
        Code = code;
        Diagnostics = diagnostics;
    }
}
