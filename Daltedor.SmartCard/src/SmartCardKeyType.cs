/*
 * Key algorithms a card session may hold, reported through ISmartCardSession.KeyType.
 */
namespace Daltedor.SmartCard;

public enum SmartCardKeyType
{
    Rsa,
    Ecdsa,
}
