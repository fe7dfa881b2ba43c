/*
 * Holds a SQL template that sets a list's NextAvailableId back to 1; {0} takes the list ID.
 */
namespace DALTEDOR.SharePoint.Interoperation
{
    public class InteroperationSqlConstants
    {
        public static class SQL_COMMAND
        {
            public const string RESET_INT_ID = "Update AllListsAux Set NextAvailableId=1 where ListID='{0}'";
        }
    }
}
