/*
 * Appends a parameter binding that takes its value from a page control to an XSLT list view web
 * part. The web part is found by its title on a page given relative to the web. Apply opens the
 * page's shared-scope web part manager, builds one ParameterBinding element and saves the changed
 * web part. Rollback does nothing, so the binding stays on the page.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web.UI.WebControls.WebParts;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Utilities;
using Microsoft.SharePoint.WebPartPages;
using System.Diagnostics.Contracts;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public class AddControlBindingXsltListViewWebParts : IUpgardeElement
    {
        public string PageRelativeUrl { get; set; }
        public string XsltListViewWebPartTitle { get; set; }
        public string ParameterBindingName { get; set; }
        public string ControlBindingName { get; set; }
        public string ControlPropertyName { get; set; }
        public string ControlBindingDefaultValue { get; set; }

        public void Apply(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
            Contract.Requires(!string.IsNullOrEmpty(ParameterBindingName));
            Contract.Requires(!string.IsNullOrEmpty(ControlBindingName));

            var file = web.GetFile(SPUtility.ConcatUrls(web.ServerRelativeUrl, PageRelativeUrl));

            using (var limitedWebPartManager = file.GetLimitedWebPartManager(PersonalizationScope.Shared))
            {
                try
                {
                    // First() throws if no web part has this title, and the as-cast gives null if
                    // the first match is not an XsltListViewWebPart.
                    var webpart = limitedWebPartManager.WebParts.Cast<System.Web.UI.WebControls.WebParts.WebPart>()
                        .Where(wp => wp.Title == XsltListViewWebPartTitle)
                        .First() as XsltListViewWebPart;

                    // For example, name "Filter", control "DropDown1", property "SelectedValue"
                    // and default "x" give Location="Control(DropDown1,SelectedValue)". A null
                    // ControlPropertyName gives Control(DropDown1).
                    string parameterBindingText = string.Format(
                        "<ParameterBinding Name=\"{0}\" Location=\"Control({1}{2})\" DefaultValue=\"{3}\"/>",
                        ParameterBindingName,
                        ControlBindingName,
                        ControlPropertyName == null ? string.Empty : "," + ControlPropertyName,
                        ControlBindingDefaultValue);

                    // The element is concatenated onto the existing bindings text, so running
                    // Apply twice adds the binding twice.
                    webpart.ParameterBindings += parameterBindingText;

                    limitedWebPartManager.SaveChanges(webpart);
                }
                finally
                {
                    // The manager holds its own SPWeb, which is disposed here in addition to the
                    // manager itself.
                    if (limitedWebPartManager.Web != null)
                        limitedWebPartManager.Web.Dispose();
                }
            }
        }

        public void Rollback(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
        }
    }
}
