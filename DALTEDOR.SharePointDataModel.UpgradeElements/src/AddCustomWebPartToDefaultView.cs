/*
 * Places a gallery web part, named by its file, onto the default view page of a list or library,
 * at a given zone and position. Apply resolves the list and turns its default view URL into a full
 * URL. It then hands the placement to the custom web part service. Rollback leaves the page
 * unchanged.
 */
using System.Collections.Generic;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Microsoft.SharePoint;
using DALTEDOR.SharePoint.Interoperation.Service;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public class AddCustomWebPartToDefaultView : IUpgardeElement
    {
        public string WebPartFileNameInGallery { get; set; }
        public PartChromeType ChromeType { get; set; }
        public string WebPartTitle { get; set; }

        public string ListInternalName { get; set; }

        public string ZoneName { get; set; }

        public int IndexInZone { get; set; }

        public int? Width { get; set; }

        public bool IsLibrary { get; set; }


        public void Apply(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
            var list = ListServiceInst.GetList(web, ListInternalName);

            string listViewUrl = web.Site.MakeFullUrl(list.DefaultViewUrl);

            // A null Width gives an empty unit, and a Width of 300 gives a 300-pixel unit.
            var width = Width.HasValue ? Unit.Pixel(Width.Value) : Unit.Empty;

            AddCustomWebPartServiceInst.Add(web, listViewUrl, ZoneName, IndexInZone, 
                WebPartFileNameInGallery, WebPartTitle, ChromeType, width);
        }

        /// <summary>
        /// By default the part goes first in the "Main" zone and shows only its title.
        /// </summary>
        public AddCustomWebPartToDefaultView()
        {
            ZoneName = "Main";
            IndexInZone = 0;
            ChromeType = PartChromeType.TitleOnly;
        }

        public void Rollback(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
            
        }

        internal ListService ListServiceInst
        {
            get { return new ListService { IsLibrary = IsLibrary }; }
        }

        internal AddCustomWebPartService AddCustomWebPartServiceInst
        {
            get { return new AddCustomWebPartService(); }
        }
    }
}
