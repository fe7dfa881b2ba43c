/*
 * Kinds of permission sets; Custom is zero, so it is the enum's default value.
 */
using DALTEDOR.Security.SecurityConditions;

namespace DALTEDOR.Security
{
    public enum SecurityPermissionsType
    {
        Custom = 0,
        Inherited = 1,
        Specific = 2
    }
}
