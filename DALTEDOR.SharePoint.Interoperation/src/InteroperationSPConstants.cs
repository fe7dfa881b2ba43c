/*
 * Holds the shared string templates and codes for talking to SharePoint 2013: CAML query
 * fragments, HTML and JavaScript snippets, list field and page names, security levels and batch
 * delete commands. Most templates are composite format strings filled by string.Format, so literal
 * braces are written doubled.
 */
namespace DALTEDOR.SharePoint.Interoperation
{
    public static class InteroperationSPConstants
    {
        /// <summary>
        /// {0} takes a feature folder name under the version 15 hive.
        /// </summary>
        public const string FEATURE_FULL_PATH = @"C:\Program Files\Common Files\microsoft shared\Web Server Extensions\15\TEMPLATE\FEATURES\{0}";

        /// <summary>
        /// The URL ends at "ID=", so the numeric user id is appended directly.
        /// </summary>
        public const string UserPageUrl = "/_layouts/userdisp.aspx?ID=";

        public const string GroupPageUrl = "/_layouts/people.aspx?MembershipGroupId=";

        public static class CAML_QUERY
        {
            public const string BY_USER = @"<Where><Eq><FieldRef Name='{0}' /><Value Type='User'>{1}</Value></Eq></Where>";

            public const string COMMON_EQ = @"<Where><Eq><FieldRef Name='{0}' /><Value Type='{1}'>{2}</Value></Eq></Where>";

            public const string COMMON_NULL = @"<Where><IsNull><FieldRef Name='{0}' /></IsNull></Where>";

            public const string COMMON_LOOKUP_ID_EQ = @"<Where><Eq><FieldRef Name='{0}' LookupId='true'/><Value Type='Lookup'>{1}</Value></Eq></Where>";

            public const string COMMON_NE = @"<Where><Neq><FieldRef Name='{0}' /><Value Type='{1}'>{2}</Value></Neq></Where>";

            /// <summary>
            /// Geq 0 on the lookup id matches only items that have a checkout user set, since items
            /// with an empty CheckoutUser do not satisfy the comparison.
            /// </summary>
            public const string CHECKOUT_QUERY = @"<Where><Geq><FieldRef Name='CheckoutUser' LookupId='TRUE'/><Value Type='int'>0</Value></Geq></Where>";

            /// <summary>
            /// In CAML, {1} takes TRUE or FALSE.
            /// </summary>
            public const string ORDER_BY = @"<OrderBy><FieldRef Name='{0}' Ascending='{1}' /></OrderBy>";

            /// <summary>
            /// An attribute fragment for a View element; RecursiveAll also returns folders and
            /// items inside subfolders.
            /// </summary>
            public const string RECURSIVE_SCOPE = @"Scope=""RecursiveAll""";

            /// <summary>
            /// This is a literal token, not a format item: passing text that contains it through
            /// string.Format throws FormatException.
            /// </summary>
            public const string PARENT_ID_SUBSTITUTION = @"{ParentId}";
        }

        public static class HTML_TAG
        {
            public const string SCRIPT = "<script type='text/javascript'>{0}</script>";

            public const string A = "<a href=\"{0}\">{1}</a>";

            /// <summary>
            /// The leading space is part of the value.
            /// </summary>
            public const string LINE_TRANSFER = " <br />";

            public const string LINK_CSS = "<link rel='stylesheet' type='text/css' href='{0}'/>";

        }

        public static class JAVA_SCRIPT
        {
            public const string CLOSE_DIALOG_OK = "window.frameElement.commitPopup('{0}');";

            public const string REDIRECT = "document.location.href = '{0}';";

            /// <summary>
            /// Doubled braces become the JavaScript function's own braces. {0} is the id of the
            /// element that receives returnValue, and {1} is a statement run after it; a result of
            /// 1 is the dialog's OK result.
            /// </summary>
            public const string POSTBACK_AFTER_DIALOG = "function PostBackAfterDialog(dialogResult, returnValue) {{ if (dialogResult == 1) {{ document.getElementById('{0}').value = returnValue; {1}; }} else {{ window.location.href = GetFullWebUrl(); }}}}";

            public const string EXECUTE_UNTIL_SPSCRIPT_LOADED = "ExecuteOrDelayUntilScriptLoaded({0}, \"sp.js\");";
        }

        public static class LIST
        {
            public static class FIELD
            {
                public const string ATTACHMENTS = "Attachments";

                public const string BODY = "Body";

                public const string EDIT = "Edit";

                /// <summary>
                /// Maps to the GUID-valued UniqueId field, while INT_ID below is the integer item
                /// id.
                /// </summary>
                public const string ID = "UniqueId";

                public const string DUE_DATE = "DueDate";

                // Идентификатор записи в таблице.
                public const string INT_ID = "ID";

                // Статус записи.
                public const string STATUS = "Status";

                // Пользователь, кому назначена запись.
                public const string ASSIGNED_TO = "AssignedTo";

                public const string PREDECESSORS = "Predecessors";

                public static class STATUS_VALUE
                {
                    public const string NOT_STARTED = "Не начата";
                    public const string STARTED = "В процессе выполнения";
                    public const string REJECTED = "Отложенные";
                    public const string WAIT_ANOTHER = "Ожидание другого пользователя";
                    public const string COMPLITED = "Завершенные";
                }

                public static class TYPE
                {
                    public const string TEXT = "Text";
                    public const string LOOKUP = "Lookup";
                    public const string COUNTER = "Counter";
                    public const string USER = "User";
                    public const string BOOL = "Boolean";
                }
            }

            public static class PAGE
            {
                public const string NEW = "NewForm.aspx";

                public const string EDIT = "EditForm.aspx";

                public const string DISP = "DispForm.aspx";
            }

            public static class URL
            {
                public const string PREFIX = "Lists/";
            }
        }

        /// <summary>
        /// The values 1 and 2 equal the list ReadSecurity codes and ListReadSecurity.
        /// </summary>
        public enum LIST_SECURITY_READ_SETTINGS
        {
            ALL_USERS_ACCESS = 1,
            CREATOR_ACCESS = 2
        }

        /// <summary>
        /// The values 1, 2 and 4 equal the list WriteSecurity codes and ListWriteSecurity; 3 is not
        /// used.
        /// </summary>
        public enum LIST_SECURITY_WRITE_SETTINGS
        {
            ALL_USERS_ACCESS = 1,
            CREATOR_ACCESS = 2,
            NO_ACCESS = 4
        }

        public static class SECURITY_ROLE
        {
            public const string FULL = "Полный доступ";
            public const string COLLABORATION = "Совместная работа";
            public const string LIMITED = "Ограниченный доступ";
        }

        public static class VIEW_PARAMETER_BINDING
        {
            /// <summary>
            /// Binds ParentId to the ID query string parameter and falls back to 1 when ID is
            /// absent.
            /// </summary>
            public const string PARENT_ID = @"<ParameterBinding Name=""ParentId"" Location=""QueryString(ID)"" DefaultValue=""1""/>";
        }

        public static class XML_BATCH_COMMAND
        {
            /// <summary>
            /// Doubled braces outlast one string.Format pass: string.Format(DELETE, "X") yields
            /// "...&lt;SetList Scope="Request"&gt;{0}&lt;/SetList&gt; X&lt;SetVar...", leaving {0}
            /// for a second pass.
            /// </summary>
            public const string DELETE = @"<Method><SetList Scope=""Request"">{{0}}</SetList> {0}<SetVar Name=""Cmd"">Delete</SetVar></Method>";

            public const string DELETE_LIST_ITEM = @"<SetVar Name=""ID"">{{0}}</SetVar>";

            /// <summary>
            /// {{1}} becomes {1} after one pass and takes the file reference next to the item id.
            /// </summary>
            public const string DELETE_LIBRARY_ITEM = @"<SetVar Name=""ID"">{{0}}</SetVar><SetVar Name=""owsfileref"">{{1}}</SetVar>";
        }
    }
}
