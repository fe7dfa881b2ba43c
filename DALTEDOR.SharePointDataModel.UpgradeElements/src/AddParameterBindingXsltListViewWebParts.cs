/*
 * Appends one ParameterBinding element to the ParameterBindings markup of an XSLT list view web
 * part on a page. The binding lets the view read a named value from the query string, a cookie, a
 * posted form or a control, or a fixed default. Apply opens the page's shared web part manager and
 * takes the first part with the given title. It builds the binding text for the chosen Location,
 * adds it to the existing bindings and saves the part.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Utilities;
using Microsoft.SharePoint.WebPartPages;
using System.Web.UI.WebControls.WebParts;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public class AddParameterBindingXsltListViewWebParts : IUpgardeElement
    {
        public string PageRelativeUrl { get; set; }
        public string XsltListViewWebPartTitle { get; set; }
        public string ParameterBindingName { get; set; }
        public string ParameterBindingQueryStringParameterName { get; set; }
        public string ParameterBindingDefaultValue { get; set; }
        public ParameterBindingLocation Location { get; set; }

        public AddParameterBindingXsltListViewWebParts()
        {
            Location = ParameterBindingLocation.QueryString;
        }

        public void Apply(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
            var file = web.GetFile(SPUtility.ConcatUrls(web.ServerRelativeUrl, PageRelativeUrl));
            using (SPLimitedWebPartManager mngr = file.GetLimitedWebPartManager(PersonalizationScope.Shared))
            {
                try
                {
                    // First throws when no part has the title; the as cast yields null for a
                    // matching part of another type.
                    var webPart = mngr.WebParts.Cast<System.Web.UI.WebControls.WebParts.WebPart>().
                        Where(wp => wp.Title == XsltListViewWebPartTitle).
                        First() as XsltListViewWebPart;
                    string parameterBinding = "";
                    switch (Location)
                    {
                        case ParameterBindingLocation.QueryString:
                            // The query string key falls back to the binding name, and a null
                            // default falls back to empty: Name "ID" with no key and default "0"
                            // gives <ParameterBinding Name='ID' Location='QueryString(ID)'
                            // DefaultValue='0'/>.
                            parameterBinding = string.Format(
                                "<ParameterBinding Name='{0}' Location='QueryString({1})' DefaultValue='{2}'/>",
                                ParameterBindingName,
                                ParameterBindingQueryStringParameterName ?? ParameterBindingName,
                                ParameterBindingDefaultValue ?? string.Empty);
                            break;
                        case ParameterBindingLocation.None:
                            // In this and the other non-query-string branches, string.Format
                            // writes a null default value as an empty string.
                            parameterBinding = string.Format(
                                "<ParameterBinding Name='{0}' Location='None' DefaultValue='{1}'/>",
                                ParameterBindingName, ParameterBindingDefaultValue);
                            break;
                        case ParameterBindingLocation.Cookie:
                            parameterBinding = string.Format(
                                "<ParameterBinding Name='{0}' Location='Cookie' DefaultValue='{1}'/>",
                                ParameterBindingName, ParameterBindingDefaultValue);
                            break;
                        case ParameterBindingLocation.Form:
                            parameterBinding = string.Format(
                                "<ParameterBinding Name='{0}' Location='Form' DefaultValue='{1}'/>",
                                ParameterBindingName, ParameterBindingDefaultValue);
                            break;
                        case ParameterBindingLocation.Control:
                            parameterBinding = string.Format(
                                "<ParameterBinding Name='{0}' Location='Control' DefaultValue='{1}'/>",
                                ParameterBindingName, ParameterBindingDefaultValue);
                            break;
                        default:
                            // Any Location value outside the five handled cases stops Apply before
                            // the part is changed.
                            throw new ArgumentException("Не описано поведение программы для указанного расположения параметра", "Location");
                    }
                    // The binding is concatenated to the existing markup, so applying the same
                    // element twice adds the binding twice.
                    webPart.ParameterBindings += parameterBinding;

                    mngr.SaveChanges(webPart);
                }
                finally
                {
                    // The manager's Web is disposed after the save attempt, whether the save
                    // succeeded or threw.
                    if (mngr.Web != null)
                        mngr.Web.Dispose();
                }
            }
        }

        public void Rollback(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
        }
    }
}
