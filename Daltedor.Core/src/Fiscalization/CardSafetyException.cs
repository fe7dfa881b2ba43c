/*
 * An exception that carries an optional integer PosCode, which is null when none is given.
 */
namespace Daltedor.Core.Fiscalization
{
    public sealed class CardSafetyException : Exception
    {
        public CardSafetyException(string message, int? posCode = null) : base(message)
        {
            PosCode = posCode;
        }

        public int? PosCode { get; }
    }
}
