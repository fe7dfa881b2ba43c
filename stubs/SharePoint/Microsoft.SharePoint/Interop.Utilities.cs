// Stand-in for Microsoft.SharePoint.Utilities.SPUtility (URLs, principal resolution, SendEmail: each mail is
// written as an .eml file to the mail drop folder), SPContext, SPServiceContext, SPBuiltInFieldId,
// Microsoft.SharePoint.Navigation, .Publishing and .Taxonomy (an empty term store), called members only.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.SharePoint.Navigation;
using SharePointStandIn;

namespace SharePointStandIn
{
    /// <summary>Where SPUtility.SendEmail drops mail: SP_MAIL_DROP, else "mail" beside the program.</summary>
    public static class MailDrop
    {
        public static string Folder { get; set; } = Environment.GetEnvironmentVariable("SP_MAIL_DROP") ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "mail");
    }
}

namespace Microsoft.SharePoint
{
    public enum SPPrincipalType { None = 0, User = 1, DistributionList = 2, SecurityGroup = 4, SharePointGroup = 8, All = 15 }
    public enum SPPrincipalSource { None = 0, UserInfoList = 1, Windows = 2, MembershipProvider = 4, RoleProvider = 8, All = 15 }

    public partial class SPContext
    {
        /// <summary>The login the stand-in treats as the current user (none: the site's first user).</summary>
        internal static string CurrentLogin { get; set; }

        /// <summary>
        /// Current is set by whoever runs the code here. SharePoint's Current is read-only and
        /// comes from the current HTTP request.
        /// </summary>
        public static SPContext Current { get; set; }
        public SPWeb Web { get; set; }
        public SPSite Site => Web.Site;
    }

    public class SPServiceContext
    {
        private SPServiceContext(SPSite site) { Site = site; }
        internal SPSite Site { get; }
        public static SPServiceContext GetContext(SPSite site) => new SPServiceContext(site);
    }

    public static partial class SPBuiltInFieldId
    {
        public static readonly Guid ID = new Guid("1d22ea11-1e32-424e-89ab-9fedbadb6ce1");
        public static readonly Guid Title = new Guid("fa564e0f-0c70-4ab9-b863-0177e6ddd247");
        public static readonly Guid FileLeafRef = new Guid("8553196d-ec8d-4564-9861-3dbe931050c8");
        public static readonly Guid Created = new Guid("8c06beca-0777-48f7-91c7-6da68bc07b69");
        public static readonly Guid Modified = new Guid("28cf69c5-fa48-462a-b5cd-27b6f9d2bd5f");
        public static readonly Guid Author = new Guid("1df5e554-ec7e-46a6-901d-d85a3881cb18");
        public static readonly Guid Editor = new Guid("d31655d1-1d5b-4511-95a1-7a09e9b75bf2");
    }
}

namespace Microsoft.SharePoint.Utilities
{
    public class SPPrincipalInfo
    {
        internal SPPrincipalInfo(SPUser user) { LoginName = user.LoginName; DisplayName = user.Name; Email = user.Email; PrincipalId = user.ID; }
        public string LoginName { get; }
        public string DisplayName { get; }
        public string Email { get; }
        public int PrincipalId { get; }
    }

    public static partial class SPUtility
    {
        public static string ConcatUrls(string firstPart, string secondPart)
        {
            if (string.IsNullOrEmpty(secondPart)) return firstPart;
            if (string.IsNullOrEmpty(firstPart)) return secondPart;
            return firstPart.TrimEnd('/') + "/" + secondPart.TrimStart('/');
        }

        /// <summary>Finds a user of the site by login, e-mail or name.</summary>
        public static SPPrincipalInfo ResolvePrincipal(SPWeb web, string input, SPPrincipalType scopes, SPPrincipalSource sources, SPUserCollection usersContainer, bool inputIsEmailOnly)
        {
            // The scopes, sources and usersContainer arguments are ignored here, so only users
            // already in the site's user list are found. SharePoint uses these arguments to choose
            // which principal types to accept and which directories or providers to search.
            var user = web.SiteUsers.Cast<SPUser>().FirstOrDefault(u =>
                string.Equals(u.Email, input, StringComparison.OrdinalIgnoreCase)
                || !inputIsEmailOnly && (string.Equals(u.LoginName, input, StringComparison.OrdinalIgnoreCase) || u.Name == input));
            return user == null ? null : new SPPrincipalInfo(user);
        }

        /// <summary>Writes the mail (headers and body) as an .eml file to the mail drop folder. The file is written in
        /// the folder's ".part" subfolder and then moved in whole, so a reader of the folder never sees half a mail.</summary>
        public static bool SendEmail(SPWeb web, StringDictionary messageHeaders, string messageBody)
        {
            var part = Directory.CreateDirectory(Path.Combine(MailDrop.Folder, ".part")).FullName;
            var text = new StringBuilder();
            foreach (string key in messageHeaders.Keys) text.Append(key).Append(": ").Append(messageHeaders[key]).Append("\r\n");
            text.Append("x-sharepoint-web: ").Append(web.Url).Append("\r\n\r\n").Append(messageBody);
            var name = DateTime.UtcNow.ToString("yyyyMMddHHmmssfff") + "-" + Guid.NewGuid().ToString("N") + ".eml";
            File.WriteAllText(Path.Combine(part, name), text.ToString(), Encoding.UTF8);
            File.Move(Path.Combine(part, name), Path.Combine(MailDrop.Folder, name));
            return true;
        }

        /// <summary>
        /// fAppendHtmlTag and fHtmlEncode are ignored here, so the body is written exactly as
        /// given. SharePoint can instead wrap the body in html tags and HTML-encode it, as these
        /// flags ask.
        /// </summary>
        public static bool SendEmail(SPWeb web, bool fAppendHtmlTag, bool fHtmlEncode, string to, string subject, string htmlBody)
        {
            var headers = new StringDictionary { { "to", to }, { "subject", subject }, { "content-type", "text/html" } };
            return SendEmail(web, headers, htmlBody);
        }
    }

    public static partial class SPUtility
    {
        /// <summary>Ends the request with the message on SharePoint's error page (a plain 500 response here).</summary>
        public static void TransferToErrorPage(string message)
        {
            var context = System.Web.HttpContext.Current;
            if (context == null) throw new SPException(message);
            context.Response.StatusCode = 500;
            context.Response.Write(System.Web.HttpUtility.HtmlEncode(message));
            context.Response.End();
        }

        public static DateTime CreateDateTimeFromISO8601DateTimeString(string strDateTime)
            => DateTime.Parse(strDateTime, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.RoundtripKind);

        public static string CreateISO8601DateTimeFromSystemDateTime(DateTime dtValue) => dtValue.ToString("yyyy-MM-ddTHH:mm:ssZ");
    }

    public static class SPHttpUtility
    {
        public static string HtmlEncode(string stringToEncode) => System.Web.HttpUtility.HtmlEncode(stringToEncode);
        public static string HtmlDecode(string stringToDecode) => System.Web.HttpUtility.HtmlDecode(stringToDecode);
        public static string UrlKeyValueEncode(string keyOrValueToEncode) => System.Web.HttpUtility.UrlEncode(keyOrValueToEncode);
        public static string EcmaScriptStringLiteralEncode(string scriptLiteralToEncode) => System.Web.HttpUtility.JavaScriptStringEncode(scriptLiteralToEncode);
    }

    public static class SPEncode
    {
        public static string UrlEncode(string urlToEncode) => Uri.EscapeDataString(urlToEncode ?? "");
        public static string HtmlEncode(string stringToEncode) => System.Web.HttpUtility.HtmlEncode(stringToEncode);
    }
}

namespace Microsoft.SharePoint.Navigation
{
    public enum SPQuickLaunchHeading { Documents = 1003, Lists = 1002, Discussions = 1004, Sites = 1006, People = 1007, Pictures = 1001, Surveys = 1005 }

    public class SPNavigation
    {
        private readonly SPWeb web;

        internal SPNavigation(SPWeb web) { this.web = web; }

        public bool UseShared { get { return web.Data.Properties.TryGetValue("__NavigationUseShared", out var v) && v == "True"; } set { web.Data.Properties["__NavigationUseShared"] = value.ToString(); } }
        public SPNavigationNodeCollection QuickLaunch => new SPNavigationNodeCollection(web, web.Data.QuickLaunch);
        public SPNavigationNodeCollection TopNavigationBar => new SPNavigationNodeCollection(web, web.Data.TopNavigationBar);

        private IEnumerable<NavigationNodeData> All(List<NavigationNodeData> nodes) => nodes.SelectMany(n => new[] { n }.Concat(All(n.Children)));

        public SPNavigationNode GetNodeByUrl(string url)
        {
            var data = All(web.Data.QuickLaunch).Concat(All(web.Data.TopNavigationBar)).FirstOrDefault(n => string.Equals(n.Url, url, StringComparison.OrdinalIgnoreCase));
            return data == null ? null : new SPNavigationNode(web, data);
        }

        /// <summary>Adds the node below the quick launch heading, made when missing.</summary>
        public SPNavigationNode AddToQuickLaunch(SPNavigationNode node, SPQuickLaunchHeading heading)
        {
            var headingNode = web.Data.QuickLaunch.FirstOrDefault(n => n.Title == heading.ToString());
            if (headingNode == null) web.Data.QuickLaunch.Add(headingNode = new NavigationNodeData { Id = (int)heading, Title = heading.ToString(), Url = "" });
            return new SPNavigationNodeCollection(web, headingNode.Children).AddAsLast(node);
        }
    }

    public class SPNavigationNode
    {
        internal SPNavigationNode(SPWeb web, NavigationNodeData data) { Web = web; Data = data; }

        public SPNavigationNode(string title, string url) : this(title, url, false) { }

        /// <summary>
        /// isExternal is ignored here. SharePoint uses it to accept a URL outside the site
        /// collection without checking it.
        /// </summary>
        public SPNavigationNode(string title, string url, bool isExternal) { Data = new NavigationNodeData { Title = title, Url = url }; }

        internal SPWeb Web { get; private set; }
        internal NavigationNodeData Data { get; private set; }
        public int Id => Data.Id;
        public string Title { get { return Data.Title; } set { Data.Title = value; } }
        public string Url { get { return Data.Url; } set { Data.Url = value; } }
        /// <summary>
        /// IsVisible lives only on this wrapper object, not in the node data. So a node read again
        /// from a collection is visible, whereas SharePoint stores the setting with the node.
        /// </summary>
        public bool IsVisible { get; set; } = true;
        public SPNavigationNodeCollection Children => Web == null ? null : new SPNavigationNodeCollection(Web, Data.Children);

        internal SPNavigationNode Attach(SPWeb web)
        {
            Web = web;
            // The stub takes a new node's id from a random number, in the range 2000 to 101999.
            // SharePoint gets the id from its content database when the node is added.
            if (Data.Id == 0) Data.Id = Math.Abs(Guid.NewGuid().GetHashCode() % 100000) + 2000;
            return this;
        }

        /// <summary>
        /// Update does nothing here because Title and Url setters already write into the web's
        /// shared navigation data. In SharePoint, changes to a node are saved only by this call.
        /// </summary>
        public void Update()
        {
        }

        public void Delete()
        {
            void Remove(List<NavigationNodeData> nodes) { nodes.Remove(Data); nodes.ForEach(n => Remove(n.Children)); }
            Remove(Web.Data.QuickLaunch);
            Remove(Web.Data.TopNavigationBar);
        }
    }

    public class SPNavigationNodeCollection : System.Collections.IEnumerable
    {
        private readonly SPWeb web;
        private readonly List<NavigationNodeData> nodes;

        internal SPNavigationNodeCollection(SPWeb web, List<NavigationNodeData> nodes) { this.web = web; this.nodes = nodes; }

        public int Count => nodes.Count;
        public SPNavigationNode this[int index] => new SPNavigationNode(web, nodes[index]);
        public SPNavigationNode AddAsLast(SPNavigationNode node) { nodes.Add(node.Attach(web).Data); return node; }
        public SPNavigationNode AddAsFirst(SPNavigationNode node) { nodes.Insert(0, node.Attach(web).Data); return node; }
        public SPNavigationNode Add(SPNavigationNode node, SPNavigationNode previousNode) { nodes.Insert(nodes.IndexOf(previousNode.Data) + 1, node.Attach(web).Data); return node; }
        public void Delete(SPNavigationNode node) => nodes.Remove(node.Data);
        public System.Collections.IEnumerator GetEnumerator() => nodes.Select(n => new SPNavigationNode(web, n)).ToList().GetEnumerator();
    }
}

namespace Microsoft.SharePoint.Publishing
{
    public class PublishingWeb
    {
        private PublishingWeb(SPWeb web) { Web = web; }
        public SPWeb Web { get; }
        public static PublishingWeb GetPublishingWeb(SPWeb web) => new PublishingWeb(web);
        public Navigation.PortalNavigation Navigation => new Navigation.PortalNavigation(Web);
    }
}

namespace Microsoft.SharePoint.Publishing.Navigation
{
    /// <summary>Which subwebs and pages the navigation shows: kept in the web's property bag.</summary>
    public class PortalNavigation
    {
        private readonly SPWeb web;

        internal PortalNavigation(SPWeb web) { this.web = web; }

        /// <summary>
        /// showInGlobal is ignored in both methods. One property per id covers global and current
        /// navigation together, which SharePoint keeps apart.
        /// </summary>
        public void IncludeInNavigation(bool showInGlobal, Guid id) => web.Data.Properties["__Exclude_" + id] = "False";
        public void ExcludeFromNavigation(bool showInGlobal, Guid id) => web.Data.Properties["__Exclude_" + id] = "True";
    }
}

namespace Microsoft.SharePoint.Taxonomy
{
    using SharePointStandIn;

    public class TaxonomyField : SPFieldLookup
    {
        internal TaxonomyField(SPFieldCollection fields, FieldData data) : base(fields, data) { }
        public Guid SspId { get { return Guid.TryParse(Attr("SspId"), out var v) ? v : Guid.Empty; } set { Attr("SspId", value); } }
        public Guid TermSetId { get { return Guid.TryParse(Attr("TermSetId"), out var v) ? v : Guid.Empty; } set { Attr("TermSetId", value); } }
        public Guid AnchorId { get { return Guid.TryParse(Attr("AnchorId"), out var v) ? v : Guid.Empty; } set { Attr("AnchorId", value); } }
        public string TargetTemplate { get { return Attr("TargetTemplate"); } set { Attr("TargetTemplate", value); } }
        public bool CreateValuesInEditForm { get { return Flag("CreateValuesInEditForm"); } set { Attr("CreateValuesInEditForm", value); } }
        public bool Open { get { return Flag("Open"); } set { Attr("Open", value); } }
    }

    /// <summary>The farm's managed metadata: the stand-in runs no metadata service, so it has no term stores.</summary>
    public class TaxonomySession
    {
        public TaxonomySession(SPSite site) { }
        public List<TermStore> TermStores { get; } = new List<TermStore>();
    }

    public class TermStore
    {
        public string Name { get; set; }
        public Guid Id { get; set; }
        public List<Group> Groups { get; } = new List<Group>();
    }

    public class Group
    {
        public string Name { get; set; }
        public List<TermSet> TermSets { get; } = new List<TermSet>();
    }

    public class TermSet
    {
        public string Name { get; set; }
        public Guid Id { get; set; }
    }
}
