/*
 * Contract for objects that build security permissions from a SecurityContext, returning one
 * permission or an array.
 */
using System;

namespace DALTEDOR.Security
{
    public interface ISecurityPermission
    {
        [Obsolete("Используйте метод GetPermissions")]
        SecurityPermission GetPermission(SecurityContext context);

        SecurityPermission[] GetPermissions(SecurityContext context);
    }
}
