/*
 * Adds a web part from the gallery to the page of each view of a list. It passes the same zone,
 * position, title, chrome and optional pixel width for every view. Rollback undoes nothing.
 */
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Microsoft.SharePoint;
using DALTEDOR.SharePoint.Interoperation.Service;
using DALTEDOR.SharePointDataModel;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public class AddCustomWebPartToAllListViews : IUpgardeElement
    {
        public string WebPartFileNameInGallery { get; set; }
        public PartChromeType ChromeType { get; set; }
        public string WebPartTitle { get; set; }
        public string ZoneName { get; set; }
        public int IndexInZone { get; set; }
        public string ListInternalName { get; set; }
        /// <summary>
        /// When null, Unit.Empty is passed and no width is set.
        /// </summary>
        public int? Width { get; set; }

        public bool IsLibrary { get; set; }
        /// <summary>
        /// Both services are created anew on every access, and the list service picks up the
        /// current IsLibrary.
        /// </summary>
        protected ListService ListServiceInst { get { return new ListService() { IsLibrary = IsLibrary }; } }
        protected AddCustomWebPartService AddCustomWebPartServiceInst { get { return new AddCustomWebPartService(); } }

        /// <summary>
        /// The defaults put the part first in the zone "Main" with title-only chrome.
        /// </summary>
        public AddCustomWebPartToAllListViews()
        {
            ZoneName = "Main";
            IndexInZone = 0;
            ChromeType = PartChromeType.TitleOnly;
        }

        public void Apply(DataModel model, Microsoft.SharePoint.SPWeb web, System.Collections.Generic.IDictionary<string, object> context)
        {
            var list = ListServiceInst.GetList(web, ListInternalName);
            // For example, Width 300 becomes Unit.Pixel(300), a 300-pixel width.
            var width = this.Width.HasValue ? Unit.Pixel(Width.Value) : Unit.Empty;
            // A new service instance handles each view, and each view's page gets its own copy of
            // the part.
            foreach (SPView view in list.Views)
                AddCustomWebPartServiceInst.Add(web, view.Url, ZoneName, IndexInZone, WebPartFileNameInGallery, WebPartTitle, ChromeType, width);
        }

        /// <summary>
        /// Nothing is undone, so parts added by Apply stay on the view pages.
        /// </summary>
        public void Rollback(DataModel model, Microsoft.SharePoint.SPWeb web, System.Collections.Generic.IDictionary<string, object> context)
        {
        }
    }
}
