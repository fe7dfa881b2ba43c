/*
 * Names the SharePoint scopes a condition applies to, with values 1, 2 and 3.
 */
using System.Collections.Generic;

namespace DALTEDOR.Security
{
    public enum PermissionLevel
    {
        Web = 1,
        List = 1 << 1,
        ListItem = 3
    }
}
