/*
 * Categories of smart card failure, from a missing module through login and signing errors.
 */
namespace Daltedor.SmartCard;

public enum SmartCardErrorKind
{
    ModuleNotFound,
    NoReader,
    NoCard,
    LoginFailed,
    PinLocked,
    NoCertificate,
    NoPrivateKey,
    SigningFailed,
    Unknown,
}
