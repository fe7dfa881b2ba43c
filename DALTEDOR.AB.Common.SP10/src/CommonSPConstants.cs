/*
 * Holds the string literals that the SharePoint helpers share: page and query-parameter names,
 * internal field names and choice texts, permission level names, template tokens, and format
 * strings for batch XML, CAML, JavaScript and HTML. Most of them are composite format strings
 * filled by string.Format, so any literal brace inside them must be doubled, as the batch and
 * script templates do. The people-picker template takes four arguments: the entity key, the
 * display text, the description and the SPUserID value. BaseUserService.CreateQueryByUser uses
 * CAML_QUERY.BY_USER and RECURSIVE_SCOPE.
 */
using System;

namespace DALTEDOR.AB.Common.SP10
{
    /// <summary>
    ///     класс для хранения часто используемых констант
    /// </summary>
    public static class CommonSPConstants
    {
        /// <summary>
        ///     формат строки для поля типа oplepicker
        /// </summary>
        public const String PIOPLE_PICKER_FORMAT_STRING =
            "<Entities Append=\"False\" Error=\"\" Separator=\";\" MaxHeight=\"3\"><Entity Key=\"{0}\" DisplayText=\"{1}\" IsResolved=\"True\" Description=\"{2}\">" +
            "<ExtraData>" +
            "<ArrayOfDictionaryEntry xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">" +
            "<DictionaryEntry>" +
            "<Key xsi:type=\"xsd:string\">SPUserID</Key>" +
            "<Value xsi:type=\"xsd:string\">{3}</Value>" +
            "</DictionaryEntry>" +
            "</ArrayOfDictionaryEntry>" +
            "</ExtraData>" +
            "<MultipleMatches />" +
            "</Entity>" +
            "</Entities>";


        #region работа со страницей

        /// <summary>
        /// Names for building application page URLs under the layouts folder, plus the query-string
        /// keys passed to those pages.
        /// </summary>
        public static class APP
        {
            public static class PAGE_URL
            {
                /// <summary>
                /// Holds the bare segment with no leading or trailing slash, so any slash must be
                /// added when it is joined to a URL.
                /// </summary>
                public const string ROOT = "_layouts";

                public static class QUERY_PARAMS
                {
                    public const string MESSAGE = "Message";
                    public const string NEXT_URL = "NextUrl";

                    public const string LINK_TEXT = "LinkText";
                    public const string LINK_URL = "LinkUrl";
                    public const string LIST_ID = "ListId";
                }
            }
        }

        #endregion

        #region работа со списком

        /// <summary>
        ///     уровень доступа к чтению списка
        /// </summary>
        public enum LIST_SECURITY_READ_SETTINGS
        {
            /// <summary>
            /// The explicit numbers fix what a cast to int yields, so reordering the members does
            /// not change stored or compared values.
            /// </summary>
            ALL_USERS_ACCESS = 1,
            CREATOR_ACCESS = 2
        }


        /// <summary>
        ///     уровень доступа к записи в список
        /// </summary>
        public enum LIST_SECURITY_WRITE_SETTINGS
        {
            /// <summary>
            /// The read and write levels use 1 and 2 with the same meaning; only the write enum has
            /// NO_ACCESS, numbered 4 rather than 3.
            /// </summary>
            ALL_USERS_ACCESS = 1,
            CREATOR_ACCESS = 2,
            NO_ACCESS = 4
        }

        public static class LIST
        {
            public static class PAGE
            {
                public const string NEW = "NewForm.aspx";
                public const string EDIT = "EditForm.aspx";
                public const string DISP = "DispForm.aspx";
            }

            public static class URL
            {
                /// <summary>
                /// Ends with a slash, so a list's URL name can be appended directly: "Lists/" +
                /// "Tasks" gives "Lists/Tasks".
                /// </summary>
                public const string PREFIX = "Lists/";
            }
            public static class FIELD
            {
                public const string TITLE = "Title";
                public const string BODY = "Body";
                public const string LINK_TITLE = "LinkTitle";
                public const string EDIT = "Edit";
                /// <summary>
                /// ID maps to the GUID-valued UniqueId field, while the integer item number is
                /// INT_ID ("ID"), so the two are easy to swap.
                /// </summary>
                public const string ID = "UniqueId";
                public const string DUE_DATE = "DueDate";
                public const string INT_ID = "ID";
                public const string AUTHOR = "Author";
                public const string EDITOR = "Editor";
                public const string STATUS = "Status";
                public const string ASSIGNED_TO = "AssignedTo";
                public const string PREDECESSORS = "Predecessors";

                public static class STATUS_VALUE
                {
                    /// <summary>
                    /// Literal Russian choice texts, so a status comparison only matches items
                    /// whose Status holds exactly these strings.
                    /// </summary>
                    public const string NOT_STARTED = "Не начата";
                    public const string STARTED = "В процессе выполнения";
                    public const string REJECTED = "Отложенные";
                    public const string WAIT_ANOTHER = "Ожидание другого пользователя";
                    public const string COMPLITED = "Завершенные";
                }

                /// <summary>
                /// Type names that fit the {1} slot of CAML_QUERY.COMMON_EQ and COMMON_NE, for
                /// example Type='Lookup'.
                /// </summary>
                public static class TYPE
                {
                    public const string TEXT = "Text";
                    public const string LOOKUP = "Lookup";
                    public const string COUNTER = "Counter";
                }
            }
        }

        #endregion


        #region работа с наследованием

        /// <summary>
        ///     уровень доступа
        /// </summary>
        public static class SECURITY_ROLE
        {
            /// <summary>
            /// BaseListSecurityService looks these up by name in a web's RoleDefinitions, so they
            /// resolve only where the permission levels carry these exact Russian titles.
            /// </summary>
            public const string FULL = "Полный доступ";
            public const string COLLABORATION = "Совместная работа";
            public const string LIMITED = "Ограниченный доступ";
        }

        #endregion

        #region Templates
        /// <summary>
        /// Константы, использующиеся при работе с шаблонами
        /// </summary>
        public static class TEMPLATE
        {
            /// <summary>
            /// Each token is a complete braced name, except LIST_FIELD, which holds only the
            /// opening "{ITEM:" with no closing brace.
            /// </summary>
            public static class SUBSTITUTION_ITEM
            {
                /// <summary>
                /// Текущая дата
                /// </summary>
                public const string DATE = "{DATE}";

                /// <summary>
                /// Текущее время
                /// </summary>
                public const string TIME = "{TIME}";

                /// <summary>
                /// Адрес текущего Web
                /// </summary>
                public const string WEB_URL = "{WEB_URL}";

                /// <summary>
                /// Гиперссылка на текущий Web
                /// </summary>
                public const string WEB_LINK = "{WEB_LINK}";

                /// <summary>
                /// Гиперссылка на обрабатываемый элемент списка
                /// </summary>
                public const string ITEM_LINK = "{ITEM_LINK}";

                /// <summary>
                /// Адрес обрабатываемого элемента списка
                /// </summary>
                public const string ITEM_URL = "{ITEM_URL}";

                /// <summary>
                /// Имя редактора
                /// </summary>
                public const string EDITOR_NAME = "{EDITOR_NAME}";

                /// <summary>
                /// Имя создателя
                /// </summary>
                public const string CREATOR_NAME = "{CREATOR_NAME}";

                /// <summary>
                /// Текст комментария пользователя
                /// </summary>
                public const string USER_COMMENT = "{USER_COMMENT}";

                /// <summary>
                /// Текст последнего изменения обрабатываемого элемента списка
                /// </summary>
                public const string ACTIVITY_LIST = "{ACTIVITY_LIST}";

                /// <summary>
                /// Значение указанного поля обрабатываемого элемента списка
                /// </summary>
                public const string LIST_FIELD = "{ITEM:";

                /// <summary>
                /// Имя получателя письма
                /// </summary>
                public const string RECIPIENT_NAME = "{RECIPIENT_NAME}";

                /// <summary>
                /// Назначенная роль получателя письма
                /// </summary>
                public const string RECIPIENT_ROLE = "{RECIPIENT_ROLE}";
            }
        }
        #endregion

        #region xml batch

        /// <summary>
        /// xml для массового изменения списка
        /// </summary>
        public static class XML_BATCH_COMMAND
        {
            /// <summary>
            /// The doubled braces are escapes: one string.Format pass turns {{0}} into {0}, so
            /// these fragments keep their placeholders until a later pass.
            /// </summary>
            public const string DELETE_LIST_ITEM = "<SetVar Name=\"ID\">{{0}}</SetVar>";
            public const string DELETE_LIBRARY_ITEM = "<SetVar Name=\"ID\">{{0}}</SetVar><SetVar Name=\"owsfileref\">{{1}}</SetVar>";

            /// <summary>
            /// Filled in three passes. Format(DELETE, DELETE_LIST_ITEM) inserts the fragment
            /// unchanged and turns the SetList {{0}} into {0}. A second Format with the list ID
            /// fills SetList and unescapes the fragment's {{0}} to {0}. A third Format with the
            /// item ID, plus the file reference for the library variant, fills the rest.
            /// </summary>
            public const string DELETE = "<Method><SetList Scope=\"Request\">{{0}}</SetList> {0}<SetVar Name=\"Cmd\">Delete</SetVar></Method>";
        }
        #endregion

        #region web service

        /// <summary>
        /// имена web-сервисов для обращения извне
        /// </summary>
        public static class WEB_SERVICE_NAME
        {
            public const string LIST = "Lists";
            public const string SITE_DATA = "SiteData";
        }

        #endregion

        #region CAML

        /// <summary>
        /// caml для запроса по типам
        /// </summary>
        public static class CAML_QUERY
        {
            /// <summary>
            /// {0} is a field internal name and {1} the user's name, compared as Type='User';
            /// BaseUserService passes user.Name through SecurityElement.Escape so that characters
            /// such as &amp; or &lt; stay valid XML.
            /// </summary>
            public const string BY_USER = "<Where><Eq><FieldRef Name='{0}' /><Value Type='User'>{1}</Value></Eq></Where>";
            /// <summary>
            /// Only COMMON_EQ adds an OrderBy on Title ascending; COMMON_NE has no ordering clause.
            /// </summary>
            public const string COMMON_EQ = "<Where><Eq><FieldRef Name='{0}' /><Value Type='{1}'>{2}</Value></Eq></Where><OrderBy><FieldRef Name='Title' Ascending='True' /></OrderBy>";
            public const string COMMON_NE = "<Where><Neq><FieldRef Name='{0}' /><Value Type='{1}'>{2}</Value></Neq></Where>";

            /// <summary>
            /// Set as SPQuery.ViewAttributes, RecursiveAll makes a query also return content inside
            /// subfolders, not only the top level.
            /// </summary>
            public const string RECURSIVE_SCOPE = "Scope=\"RecursiveAll\"";
        }
        #endregion

        #region JAVA SCRIPT

        /// <summary>
        ///     скрипты для страниц
        /// </summary>
        public static class JAVA_SCRIPT
        {
            /// <summary>
            ///     скрипт закрытия модального диалога с передачей значения
            /// </summary>
            public const string CLOSE_DIALOG_OK = "window.frameElement.commitPopup('{0}');";


            /// <summary>
            ///     скрипт редиректа
            /// </summary>
            public const string REDIRECT = "document.location.href = '{0}';";


            /// <summary>
            /// перезагрузка страницы после закрытиия диалога
            /// </summary>
            public const string POSTBACK_AFTER_DIALOG = "function PostBackAfterDialog(dialogResult, returnValue) {{ if (dialogResult == 1) {{ document.getElementById('{0}').value = returnValue; {1}; }} else {{ window.location.href = GetFullWebUrl(); }}}}";


            /// <summary>
            ///     скрипт для выполнения всего, что должно выполниться после того, как загрузился sp.js
            /// </summary>
            public const string EXECUTE_UNTIL_SPSCRIPT_LOADED = "ExecuteOrDelayUntilScriptLoaded({0}, \"sp.js\");";
        }
        #endregion

        #region HTML

        /// <summary>
        /// html тэги
        /// </summary>
        public static class HTML_TAG
        {
            /// <summary>
            /// A takes the href as {0} and the link text as {1}; LINK_CSS and SCRIPT each take one
            /// argument.
            /// </summary>
            public const string LINK_CSS = "<link rel='stylesheet' type='text/css' href='{0}'/>";
            public const string SCRIPT = "<script type='text/javascript'>{0}</script>";
            public const string A = "<a href=\"{0}\">{1}</a>";
            /// <summary>
            /// Begins with a space before the br tag, so appended text is separated from the break.
            /// </summary>
            public const string LINE_TRANSFER = " <br />";
        }

        #endregion


    }
}
