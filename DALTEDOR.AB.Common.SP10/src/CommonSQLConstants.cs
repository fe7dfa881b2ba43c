/*
 * Holds an SQL text that sets a list's next item ID back to 1, where {0} is the list ID.
 */
namespace DALTEDOR.AB.Common.SP10
{
    public static class CommonSQLConstants
    {
        public const string RESET_INT_ID = "Update AllListsAux Set NextAvailableId=1 where ListID='{0}'";
    }
}
