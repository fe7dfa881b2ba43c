/*
 * The outcomes the core reports for a token request or a card operation (carried by
 * Daltedor.Core.DaltedorException).
 */
namespace Daltedor.Networking;

public enum ResponseCodes
{
    Unknown,
    DeviceNotConfigured,
    NetworkError,
    CertificateValidationFailed,
    PinNotOk,
    CardLocked,
    SeNotPresent,
}
