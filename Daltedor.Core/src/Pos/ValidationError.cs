/*
 * Turns a validation code into a zero-padded four-digit string, so 7 gives "0007"; ValidationError
 * pairs a field path with a code.
 */
namespace Daltedor.Core.Pos;

public static class ValidationCodeExtensions
{
    public static string ToCode(this ValidationCode code)
    {
        return ((int)code).ToString().PadLeft(4, '0');
    }
}

public sealed record ValidationError(string Field, ValidationCode Code);
