/*
 * The one exception type the card-key providers raise, carrying the failure category.
 */
namespace Daltedor.SmartCard;

public sealed class SmartCardException : Exception
{
    public SmartCardErrorKind Kind { get; }

    public SmartCardException(SmartCardErrorKind kind, string message) : base(message) => Kind = kind;

    public SmartCardException(SmartCardErrorKind kind, string message, Exception innerException)
        : base(message, innerException) => Kind = kind;
}
