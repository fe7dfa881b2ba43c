/*
 * Scripts are named by enum members and turned into URLs only through their Description attribute,
 * which GetJSLink reads for each member it is given. An alias is set equal to another member, so
 * at run time the alias and its target are one and the same value; the aliases repeat their
 * target's URL so that neither name can lead to a different script.
 */
using System.ComponentModel;
using System.Linq;

namespace DALTEDOR.Core.Constants
{
    /// <summary>
    /// Script files the features put on forms and views (the description is the file's URL).
    /// </summary>
    public enum JavascriptFiles
    {
        [Description("/_layouts/15/jQuery/jquery-1.10.2.min.js")]
        JQuery,

        [Description("/_layouts/15/jQuery/jquery-1.10.2.min.js")]
        Jquery = JQuery,

        [Description("/_layouts/15/jQuery/jquery-1.10.2.min.js")]
        js_jquery_min = JQuery,

        [Description("/_layouts/15/DALTEDOR.OrderToSupport/js/requests.min.js")]
        js_requests_min,

        [Description("/_layouts/15/jQuery/jstree/jquery.jstree.js")]
        JstreeCoreCoreJs,

        [Description("/_layouts/15/jQuery/jquery.blockUI.js")]
        JqueryBlockUi,

        [Description("/_layouts/15/DALTEDOR.Javascript2013/DALTEDOR.Javascript.js")]
        DALTEDORJavaScript,

        [Description("/_layouts/15/DALTEDOR.Javascript2013/DALTEDOR.Javascript.js")]
        Global = DALTEDORJavaScript,

        /// <summary>
        /// Leaves follows the alias Global, so it takes Global's number plus one: JQuery is 0, the
        /// members after it count up to DALTEDORJavaScript at 4, and Leaves gets 5. Moving or
        /// removing an alias shifts the numbers of the members after it.
        /// </summary>
        [Description("/_layouts/15/DALTEDOR.Phones/js/leaves.js")]
        Leaves,

        [Description("/_layouts/15/DALTEDOR.Javascript2013/DALTEDOR.Javascript.min.js")]
        DaltedorLibJS,

        [Description("/_layouts/15/DALTEDOR.Javascript2013/DialogScripting.js")]
        DialogScripting,

        [Description("/_layouts/15/DALTEDOR.Typical/js/negotiations.js")]
        Negotiations,

        [Description("/_layouts/15/DALTEDOR.Typical/js/hideListViewToolbar.js")]
        Toolbar
    }

    public static class JavascriptFilesExtensions
    {
        /// <summary>
        /// The JSLink value for several script files: their URLs joined with "|".
        /// </summary>
        public static string GetJSLink(JavascriptFiles[] files)
        {
            // An empty array gives an empty string, and a null array throws when Select is called
            // on it.
            return string.Join("|", files.Select(file => file.GetDescription()));
        }
    }
}
