/*
 * Contract for a test run against a SecurityContext, labelled with the permission level it
 * targets.
 */
using DALTEDOR.Security.SecurityConditions;
 
namespace DALTEDOR.Security.SecurityConditions
{
    public interface ICondition
    {
        PermissionLevel PermissionLevel { get; }
        bool Check(SecurityContext context);
    }
}
