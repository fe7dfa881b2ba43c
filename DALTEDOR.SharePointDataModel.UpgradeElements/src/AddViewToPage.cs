/*
 * Adds a list view web part showing one list to a page zone, and removes it on rollback. Apply
 * stores the new web part's ID in the shared context under a fixed key. Rollback deletes the web
 * part with that ID from DestPageRelativeUrl.
 */
using Microsoft.SharePoint.WebPartPages;
using DALTEDOR.SharePoint.Interoperation.Service;
using DALTEDOR.SharePointDataModel;
using System.Collections.Generic;
using System.Web.UI.WebControls.WebParts;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public class AddViewToPage : IUpgardeElement
    {
        private const string DefaultZoneName = "Main";
        private const string WebPartIdKey = "WebPartId";

        public string SourceListInternalName { get; set; }
        public string DestPageRelativeUrl { get; set; }
        public string DestZoneName { get; set; }
        public int DestZoneIndex { get; set; }

        public string WebPartTitle { get; set; }

        public string TitleIconImageUrl { get; set; }

        public string JSLink { get; set; }

        public string ListViewTitle { get; set; }

        public PartChromeType WebPartChromeType { get; set; }

        public bool IsLibrary { get; set; }

        public int RowLimit { get; set; }

        public string ListWebUrl { get; set; }
        
        internal ListFormService ListFormServiceInst
        { get { return new ListFormService(); } }


        /// <summary>
        /// Defaults are zone "Main", zone index 0 and a row limit of 100.
        /// </summary>
        public AddViewToPage()
        {
            DestZoneName = DefaultZoneName;
            WebPartTitle = string.Empty;   //By Default hide WebPart Title.
            RowLimit = 100;
        }

        public void Apply(DataModel model, Microsoft.SharePoint.SPWeb web,IDictionary<string, object> context)
        {
            var xsltListViewWebPart = ListFormServiceInst.AddXsltListViewWebPart(web, SourceListInternalName, DestPageRelativeUrl,DestZoneName, DestZoneIndex,WebPartTitle, ListViewTitle, TitleIconImageUrl, WebPartChromeType, JSLink, IsLibrary, RowLimit, ListWebUrl);
            // Because the key is fixed and IDictionary.Add throws on a duplicate, two of these
            // elements cannot share one context.
            context.Add(WebPartIdKey, xsltListViewWebPart.ID);
        }

        public void Rollback(DataModel model, Microsoft.SharePoint.SPWeb web, IDictionary<string, object> context)
        {
            // DestPageRelativeUrl must be the same as during Apply, since the ID is looked up on
            // that page.
            var xsltListViewWebPart = (string)context[WebPartIdKey];
            ListFormServiceInst.DeleteWebPartById(web, DestPageRelativeUrl, xsltListViewWebPart);
        }
    }
}
