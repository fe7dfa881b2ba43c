// Stand-in for the members of Microsoft.SharePoint that the XML loading feature (DALTEDOR.XMLLoading.BL) calls: a field parsing a text
// value into an item, a user field's value object, a web ensuring a user by login, a file's stream opened with options,
// a long operation ended with a page only, and the site and query of a _layouts page.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Web;
using SharePointStandIn;

namespace Microsoft.SharePoint
{
    public enum SPOpenBinaryOptions
    {
        None = 0
    }

    public partial class SPField
    {
        /// <summary>Parses the text as the field's type and sets it on the item; text that does not parse throws.</summary>
        public void ValidateParseAndSetValue(SPListItem item, string value)
        {
            object parsed;
            switch (Type)
            {
                case SPFieldType.Number:
                case SPFieldType.Currency:
                    parsed = double.Parse(value, NumberStyles.Float, CultureInfo.CurrentCulture);
                    break;
                case SPFieldType.Integer:
                    parsed = int.Parse(value, CultureInfo.CurrentCulture);
                    break;
                case SPFieldType.Boolean:
                    parsed = value == "1" || bool.Parse(value == "0" ? "false" : value);
                    break;
                case SPFieldType.DateTime:
                    parsed = DateTime.Parse(value, CultureInfo.CurrentCulture);
                    break;
                default:
                    parsed = value;
                    break;
            }
            item[Id] = parsed;
        }
    }

    public partial class SPFieldUser
    {
        public override object GetFieldValue(string value) => string.IsNullOrEmpty(value) ? null : new SPFieldUserValue(ParentList.ParentWeb, value);
    }

    public partial class SPWeb
    {
        /// <summary>The site user with the login, added to the site's users when it is not there yet.</summary>
        public SPUser EnsureUser(string logonName)
        {
            var site = Site.Data;
            var user = site.Users.FirstOrDefault(u => string.Equals(u.LoginName, logonName, StringComparison.OrdinalIgnoreCase));
            if (user == null)
            {
                user = new UserData { Id = site.NextPrincipalId++, LoginName = logonName, Name = logonName };
                site.Users.Add(user);
            }
            return new SPUser(Site, user);
        }
    }

    public partial class SPFile
    {
        public Stream OpenBinaryStream(SPOpenBinaryOptions openOptions) => OpenBinaryStream();
    }

    public partial class SPLongOperation
    {
        /// <summary>Ends the operation by redirecting the current response to the page.</summary>
        public void End(string strProgressPage) => End(strProgressPage, Utilities.SPRedirectFlags.Default, HttpContext.Current, null);
    }
}

namespace Microsoft.SharePoint.WebControls
{
    public partial class LayoutsPageBase
    {
        /// <summary>The site collection of the web the page is opened under.</summary>
        public new SPSite Site => Web.Site;

        /// <summary>The request's query without its '?', as .NET Framework's Page gives it (Mono's keeps the '?').</summary>
        public new string ClientQueryString => base.ClientQueryString.TrimStart('?');
    }
}
