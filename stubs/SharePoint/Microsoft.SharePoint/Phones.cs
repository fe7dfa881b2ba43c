// Stand-in for the members of Microsoft.SharePoint the phone book (DALTEDOR.Phones) uses: the "-ing" item events of
// SPItemEventReceiver, the hive path of SPUtility (the folder beside the program, as SharePoint's 15 hive), and the
// CssRegistration and ScriptLink controls of Microsoft.SharePoint.WebControls, which write the link and script tags.
using System;
using System.IO;
using System.Web.UI;

namespace Microsoft.SharePoint
{
    public partial class SPItemEventReceiver
    {
        public virtual void ItemAdding(SPItemEventProperties properties)
        {
        }

        public virtual void ItemUpdating(SPItemEventProperties properties)
        {
        }
    }
}

namespace Microsoft.SharePoint.Utilities
{
    public static partial class SPUtility
    {
        /// <summary>A path in the SharePoint hive (TEMPLATE/...): here the folder the program runs from.</summary>
        public static string GetVersionedGenericSetupPath(string path, int desiredVersion)
            => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path.TrimStart('/', '\\'));
    }
}

namespace Microsoft.SharePoint.WebControls
{
    public class CssRegistration : Control
    {
        public string Name { get; set; }
        public string After { get; set; }

        protected override void Render(HtmlTextWriter writer)
            => writer.Write("<link rel=\"stylesheet\" type=\"text/css\" href=\"" + Name + "\" />");
    }

    public class ScriptLink : Control
    {
        public string Name { get; set; }
        public string Language { get; set; }
        public bool Localizable { get; set; }
        public bool OnDemand { get; set; }

        /// <summary>A bare file name is a file of _layouts/15; on-demand scripts are loaded later by SOD and written as a key only.</summary>
        protected override void Render(HtmlTextWriter writer)
        {
            var url = Name.StartsWith("/") ? Name : "/_layouts/15/" + Name;
            writer.Write(OnDemand
                ? "<script type=\"text/javascript\">RegisterSod(\"" + Name + "\", \"" + url + "\");</script>"
                : "<script type=\"text/" + Language + "\" src=\"" + url + "\"></script>");
        }
    }
}
